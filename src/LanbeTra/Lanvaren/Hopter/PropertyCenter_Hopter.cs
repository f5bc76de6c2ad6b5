/*
 * Holds the tuning values for avatar motion, camera and touch input, and loads or saves them as a
 * flat binary file. The file carries no names or count, so loading and saving must list the fields
 * in the same order: 31 floats of four bytes and one bool of one byte, 125 bytes in all.
 * RestorePropertiesFromFile builds the path first, then returns false if the file is missing or
 * reading fails. SavePropertiesDataToFile writes to the current _filePath, which this class sets
 * only in SetFilePath. timeBeforeRespawn is not part of the file.
 */
using System.IO;
using System;
using UnityEngine;

namespace LanbeTra.Lanvaren.Hopter
{
	public class PropertyCenter : PropertyCenterPattern
	{
		#region FIELDS
		/// <summary>
		/// SetFilePath joins this prefix with the generic directory, the file number and
		/// _filePostfix; for example, number 2 gives HopterPropertyData2 followed by the postfix.
		/// </summary>
		private const string _filePrefix = "HopterPropertyData";
        #region VARS_BEHAVIOUR_AVATAR
		public bool flowerDependentBehaviour;

		/// <summary>
		/// Other components multiply their forces by this value; WorldPhysics, for example, sets
		/// gravity to -4 * 6 = -24 with these defaults.
		/// </summary>
		public float globalForceScale = 6.0f;
		public float gravityAcceleration = -4.0f;
		public float reverseYLiftMultiplier = 1.0f;
		public float reverseXThrustMultiplier = 2.0f;
		public float inputAccelerationYLiftPulse = 10.0f;
		public float accelerationYLiftFalloff = 16.0f;
		public float accelerationYLiftMax = 10.0f;
		public float inputAccelerationXThrustPulse = 2.0f;
		public float accelerationXThrustFalloff = 8.0f;
		public float accelerationXThrustMax = 2.0f;
		public float accelerationXGroundSlideMax = 0.4f;
		public float accelerationXGroundFriction = 2.0f;
		public float velocityThresholdFrictionXGroundGlue = 1.0f;
		public float velocityFallYMin = -3.0f;
		public float velocityLiftYMax = 2.0f;
		public float velocityThrustXMax = 2.0f;
		public float velocityWindMax = 5.0f;
		public float velocityWindFalloff = 5.0f;
		public float velocityBounceYFloor = 12.0f;
		public float velocityBounceYCeiling = -15.0f;
		public float velocityBounceXWall = -10.0f;
		public float velocityThresholdBounceYFloor = -2.2f;
		public float accelerationLossPercentLeaf = 5.0f;
		public float flowerLeafLossBlockTime = 1.5f;
		#endregion
        #region VARS_BEHAVIOUR_CAMERA
		public float cameraChaseSpeed = 0.03f;
		public float cameraZoomSpeed = 10.0f;
		public float cameraDistanceMin = 85.0f;
		public float cameraDistanceMax = 140.0f;
		public float cameraCharacterVelocityRelation = 10.0f;
		#endregion

        #region VARS_INPUT
		/// <summary>
		/// InputReader divides the screen width by 100 times this value, so a larger sensitivity
		/// gives a smaller pixel threshold.
		/// </summary>
		public float touchInputSensitivty = 0.2f;
		public float touchInputForce = 0.24f;
		#endregion

        #region VARS_OTHERS
		public float timeBeforeRespawn = 1.5f;
		#endregion
        #endregion
        #region METHODS
        #region BEHAVIOUR_OVERRIDES
        public override void Awake()
		{
			base.Awake();
			
			
		}
		#endregion
		
		
		#region PROPERTY_IO
		public override bool RestorePropertiesFromFile()
		{
			//String zusammensetzen
			this.SetFilePath();
			
			bool restoreReturn = true;
			
			// A missing file leaves every field at its current value and returns false.
			if (File.Exists(_filePath))
			{
				Debug.Log("File " + _filePath + " exists.");
				
				FileStream fs = new FileStream(this._filePath, FileMode.Open);
				BinaryReader restoreReader = new BinaryReader(fs);
				
				try
				{
					Debug.Log("Restoring properties.");
					
					// The read order must match the write order in SavePropertiesDataToFile
					// exactly; a shift here puts each later value into the wrong field without any
					// error.
					this.globalForceScale 					= restoreReader.ReadSingle();
					this.gravityAcceleration 				= restoreReader.ReadSingle();
					this.reverseYLiftMultiplier 			= restoreReader.ReadSingle();
					this.reverseXThrustMultiplier 			= restoreReader.ReadSingle();
					this.inputAccelerationYLiftPulse 		= restoreReader.ReadSingle();
					this.accelerationYLiftFalloff 			= restoreReader.ReadSingle();
					this.accelerationYLiftMax 				= restoreReader.ReadSingle();
					this.inputAccelerationXThrustPulse 		= restoreReader.ReadSingle();
					this.accelerationXThrustFalloff 		= restoreReader.ReadSingle();
					this.accelerationXThrustMax 			= restoreReader.ReadSingle();
					this.accelerationXGroundSlideMax		= restoreReader.ReadSingle();
					this.accelerationXGroundFriction 		= restoreReader.ReadSingle();
					// The file order differs from the declaration order:
					// velocityThresholdFrictionXGroundGlue comes after velocityWindFalloff, and
					// the floor bounce threshold comes before the bounce values.
					this.velocityFallYMin					= restoreReader.ReadSingle();
					this.velocityLiftYMax 					= restoreReader.ReadSingle();
					this.velocityThrustXMax 				= restoreReader.ReadSingle();
					this.velocityWindMax 					= restoreReader.ReadSingle();
					this.velocityWindFalloff 				= restoreReader.ReadSingle();
					this.velocityThresholdFrictionXGroundGlue = restoreReader.ReadSingle();
					this.velocityThresholdBounceYFloor 		= restoreReader.ReadSingle();
					this.velocityBounceYFloor 				= restoreReader.ReadSingle();
					this.velocityBounceYCeiling 			= restoreReader.ReadSingle();
					this.velocityBounceXWall 				= restoreReader.ReadSingle();
					// The only bool in the file takes one byte and sits between the bounce values
					// and the leaf values.
					this.flowerDependentBehaviour 			= restoreReader.ReadBoolean();
					this.accelerationLossPercentLeaf 		= restoreReader.ReadSingle();
					this.flowerLeafLossBlockTime 			= restoreReader.ReadSingle();
					this.cameraChaseSpeed 					= restoreReader.ReadSingle();
					this.cameraZoomSpeed 					= restoreReader.ReadSingle();
					this.cameraDistanceMin 					= restoreReader.ReadSingle();
					this.cameraDistanceMax 					= restoreReader.ReadSingle();
					this.cameraCharacterVelocityRelation 	= restoreReader.ReadSingle();
					this.touchInputSensitivty				= restoreReader.ReadSingle();
					this.touchInputForce					= restoreReader.ReadSingle();
					
					// On an IOException values read before the error stay applied.
				}
				catch(IOException e)
				{
					Debug.Log("File reading error!");
					Debug.Log(e.Message);
					// A short file raises EndOfStreamException, which is an IOException, so it
					// ends up here with the result set to false.
					restoreReturn = false;
				}
				finally
				{
					// Closing the BinaryReader also closes the FileStream beneath it.
					restoreReader.Close();
				}
			}
			else
			{
				Debug.Log("WARNING: File " + this._filePath + " not fount.");
				
				restoreReturn = false;
			}
			
			return restoreReturn;
		}

		//Abstract Method aus PropertyCenterPattern override
		protected override void SetFilePath()
		{
			//Generic aufrufen, bei globaler FilePath-Property MUSS mit einem / das Verzeichnis abgeschlossen werden.
			this._filePath 	= PropertyCenterPattern.GetPathGeneric() + _filePrefix + this.propertyFileNumber.ToString() + this._filePostfix;
		
			Debug.Log(this._filePath);
		}
		
		
		//Abstract Method aus PropertyCenterPattern override
		//this._filePath
		protected override bool SavePropertiesDataToFile()
		{
			Debug.Log("Saving property data.");
			
			bool saveReturn = true;
			
			try
			{
				// FileMode.Create truncates any existing file before the values are written.
				FileStream	save_fs 		= new FileStream(this._filePath, FileMode.Create);
				
				//Savefilefunktionen
				BinaryWriter save_bw 		= new BinaryWriter(save_fs);
				save_bw.Write(this.globalForceScale);
				save_bw.Write(this.gravityAcceleration);
				save_bw.Write(this.reverseYLiftMultiplier);
				save_bw.Write(this.reverseXThrustMultiplier);
				save_bw.Write(this.inputAccelerationYLiftPulse);
				save_bw.Write(this.accelerationYLiftFalloff);
				save_bw.Write(this.accelerationYLiftMax);
				save_bw.Write(this.inputAccelerationXThrustPulse);
				save_bw.Write(this.accelerationXThrustFalloff);
				save_bw.Write(this.accelerationXThrustMax);
				save_bw.Write(this.accelerationXGroundSlideMax);
				save_bw.Write(this.accelerationXGroundFriction);
				save_bw.Write(this.velocityFallYMin);
				save_bw.Write(this.velocityLiftYMax);
				save_bw.Write(this.velocityThrustXMax);
				save_bw.Write(this.velocityWindMax);
				save_bw.Write(this.velocityWindFalloff);
				save_bw.Write(this.velocityThresholdFrictionXGroundGlue);
				save_bw.Write(this.velocityThresholdBounceYFloor);						
				save_bw.Write(this.velocityBounceYFloor);
				save_bw.Write(this.velocityBounceYCeiling);
				save_bw.Write(this.velocityBounceXWall);
				save_bw.Write(this.flowerDependentBehaviour);
				save_bw.Write(this.accelerationLossPercentLeaf);
				save_bw.Write(this.flowerLeafLossBlockTime);
				save_bw.Write(this.cameraChaseSpeed);
				save_bw.Write(this.cameraZoomSpeed);
				save_bw.Write(this.cameraDistanceMin);
				save_bw.Write(this.cameraDistanceMax);
				save_bw.Write(this.cameraCharacterVelocityRelation);
				save_bw.Write(this.touchInputSensitivty);
				save_bw.Write(this.touchInputForce);

				// Closing the writer flushes the buffered values and closes the FileStream.
				save_bw.Close();
			}
			catch(IOException e)
			{
				// Only IOException is caught; other exceptions from opening the stream, such as
				// UnauthorizedAccessException, reach the caller.
				Debug.Log("File writing error!");
				Debug.Log(e.Message);
				saveReturn = false;
			}
			
			return saveReturn;
		}
		#endregion
		#endregion		
	} //class
} //namespace

/*
 * Holds the Floater mode's tunable movement and camera settings as public fields with defaults,
 * and stores them as one flat binary record. RestorePropertiesFromFile sets the path, then reads
 * values in a fixed order; SavePropertiesDataToFile writes them in that same order to _filePath,
 * replacing any earlier file. The two sequences must stay in step, since adding, removing or
 * reordering a field on one side shifts every later value when reading. Both return false and log
 * on I/O errors instead of throwing.
 */
using System.IO;
using UnityEngine;

namespace LanbeTra.Lanvaren.Floater
{
	public class PropertyCenter : PropertyCenterPattern
	{

		private const string _filePrefix = "FloaterPropertyData";
		
		public bool cameraIsRotating;
		public bool cameraIsChasing;

		public PropulsionInputType propulsionInputType;
		public ControlScheme controlScheme;

		public float globalForceScale = 6.0f;

		public float inputAccelerationThrustPulse = 10.0f;
		public float accellerationThrustFalloff = 10.0f;
		public float inputAccelerationThrustHold = 5.0f;
		public float accelerationThrustMax = 80.0f;
		public float velocityThrustMax = 5.0f;
		public float automaticCharacterRotationSpeed = 1.0f;
		/// <summary>
		/// Not part of the saved record, so a restore leaves it at its current value.
		/// </summary>
		public float bounceAngleMultiplier = 1.0f;

		public float decelerationWaterFriction = 0.2f;
		public float velocityThresholdFrictionWater = 0.1f;
		
		public float wallBounceForcePercent = 0.9f;

		public float cameraRotationSpeed = 0.2f;
		public float cameraChaseSpeed = 0.2f;
		
		public bool cameraIsZooming = true;
		public float cameraZoomSpeed = 10.0f;
		public float cameraDistanceMin = 85.0f;
		public float cameraDistanceMax = 140.0f;
		public float cameraCharacterVelocityRelation = 10.0f;

		/// <summary>
		/// Also left out of the saved record.
		/// </summary>
		public float timeBeforeRespawn = 1.5f;

		public override void Awake()
		{
			base.Awake();
		}
		
		public override bool RestorePropertiesFromFile()
		{
			SetFilePath();
			bool success = true;
			
			// A missing file returns false with every field unchanged.
			if(File.Exists(_filePath))
			{
				Debug.Log("File " + _filePath + " exists.");
				FileStream fs = new FileStream(
					_filePath,
			              	FileMode.Open);
			            
		            	BinaryReader r = new BinaryReader(fs);
				// Only IOException is caught; a file shorter than expected raises
				// EndOfStreamException, which derives from it, so a truncated record returns false
				// while fields read before the end keep their new values.
				try
				{
					Debug.Log("Restoring properties.");
										
					globalForceScale = r.ReadSingle();

					inputAccelerationThrustPulse = r.ReadSingle();
					accellerationThrustFalloff = r.ReadSingle();
					inputAccelerationThrustHold = r.ReadSingle();
					accelerationThrustMax = r.ReadSingle();
					velocityThrustMax = r.ReadSingle();
					automaticCharacterRotationSpeed = r.ReadSingle();

					decelerationWaterFriction = r.ReadSingle();
					velocityThresholdFrictionWater = r.ReadSingle();

					wallBounceForcePercent = r.ReadSingle();

					cameraIsRotating = r.ReadBoolean();
					cameraRotationSpeed = r.ReadSingle();
					cameraIsChasing = r.ReadBoolean();
					cameraChaseSpeed = r.ReadSingle();

					cameraIsZooming = r.ReadBoolean();
					cameraZoomSpeed = r.ReadSingle();
					cameraDistanceMin = r.ReadSingle();
					cameraDistanceMax = r.ReadSingle();
					cameraCharacterVelocityRelation = r.ReadSingle();

					// Enums are stored as their int values, so reordering enum members changes
					// what saved numbers mean.
					propulsionInputType = (PropulsionInputType)r.ReadInt32();
					controlScheme = (ControlScheme)r.ReadInt32();
				}
				catch(IOException e)
				{
					Debug.Log("File reading error!");
					Debug.Log(e.Message);
					success = false;
				}
				finally
				{
					// Closing the reader also closes the FileStream under it.
					r.Close();
				}
			}
			else
			{
			    	Debug.Log("WARNING: File " + _filePath + " not fount.");
				success = false;
			}
				
			return success;
		}
		
		protected override void SetFilePath()
		{
			// With propertyFileNumber 3 the name is the prefix, then "3", then _filePostfix.
			_filePath = GetPathGeneric() + _filePrefix + propertyFileNumber.ToString() + _filePostfix;
			Debug.Log(_filePath);
		}
		
		/// <summary>
		/// Writes to the current _filePath, which only SetFilePath sets; this method does not call
		/// it.
		/// </summary>
		protected override bool SavePropertiesDataToFile()
		{
			Debug.Log("Saving property data.");
			bool success = true;

			try
			{
				FileStream fs = new FileStream(
					_filePath,
			              	FileMode.Create);
			            
		            	BinaryWriter r = new BinaryWriter(fs);

				// The record is 16 four-byte floats, 3 one-byte bools and 2 four-byte ints, 75
				// bytes in all.
				r.Write(globalForceScale);
			
				r.Write(inputAccelerationThrustPulse);
				r.Write(accellerationThrustFalloff);
				r.Write(inputAccelerationThrustHold);
				r.Write(accelerationThrustMax );
				r.Write(velocityThrustMax);
				r.Write(automaticCharacterRotationSpeed);
			
				r.Write(decelerationWaterFriction);
				r.Write(velocityThresholdFrictionWater);
			
				r.Write(wallBounceForcePercent);
			
				r.Write(cameraIsRotating);
                    		r.Write(cameraRotationSpeed);
				r.Write(cameraIsChasing);
				r.Write(cameraChaseSpeed);
			
				r.Write(cameraIsZooming);
				r.Write(cameraZoomSpeed);
				r.Write(cameraDistanceMin);
				r.Write(cameraDistanceMax);
				r.Write(cameraCharacterVelocityRelation);
            
				r.Write((int)propulsionInputType);
				r.Write((int)controlScheme);
            
		    		r.Close();
			}
			catch(IOException e)
			{
				Debug.Log("File writing error!");
				Debug.Log(e.Message);
				success = false;
			}
				
			return success;
		}
	}
}

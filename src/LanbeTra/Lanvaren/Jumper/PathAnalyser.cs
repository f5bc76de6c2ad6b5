/*
 * Records the avatar's route as a trail of marker objects, each mirrored as a PathPoint with world
 * position, scale and type. Start looks up the avatar transform through the character-control
 * singleton, and UpdatePath, fed PathData each call, places markers at the avatar. SetFilePath
 * builds the numbered data file name. The marker timestamp shared between UpdatePath calls spaces
 * out the plain points.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Jumper
{
	/// <summary>
	/// Path analyser.
	/// </summary>
	public class PathAnalyser : PathAnalyserPattern
	{
	
		public PathAnalyser(){}

		public override void Start()
		{	
			//init reference variables
			PropertyCenter prop = PropertyCenterPattern.Instance as PropertyCenter;
			if(null == prop){
				Debug.Log("PropertyCenter Instance not found!");
			}
			
			CharacterControl cc = CharacterControlPattern.Instance as CharacterControl;
			if(null == cc){
				Debug.Log("CharacterControl Instance not found!");
			}
			
			// If the CharacterControl lookup failed, the avatar transform stays null and only a
			// log message marks it; UpdatePath reads it without a check.
			_avatar_trans = (null != cc) ? cc.AvatarTrans : null;
			if(null == _avatar_trans){
				Debug.Log("Avatar Transform not found!");
			}
		}
		
		protected override void SetFilePath()
		{	
			// For pathFileNumber 3 the name ends in "JumperPathData3.sorg", appended to whatever
			// GetPathGeneric returns.
			_filePath = GetPathGeneric() + "JumperPathData"+pathFileNumber+".sorg";
			Debug.Log(_filePath);
		}
		
		/// <summary>
		/// A point is made when more than pathPointIntervalTime seconds have passed since the last
		/// one, or at once on any input. Example: with an interval of 0.5 and the last point at
		/// 2.0, a call at 2.3 without input makes nothing, while one at 2.6 makes a standard point.
		/// Input points also reset the timer.
		/// </summary>
		public override void UpdatePath(PathData path_data)
		{
			//erstelle ein pfadpunkt :
			// ausgangsposition : avatar_trans-position
			// ausgangsrotation : avatar_trans-rotation
			if(Time.time - _lastPoint_time >pathPointIntervalTime
			|| path_data.inputRight || path_data.inputLeft || path_data.inputThird //always create a point at an input!
			)
		 	{
				// The branches are ordered third, right, left, so when several input flags are set
				// in one call only one point is made, of the first matching type; marker scale
				// marks the type (0.5, 0.3, 0.3, 0.2).
				if(path_data.inputThird){
					Transform path_point_trans = Instantiate(pathPointInputThirdPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					//do blind analysis?
					if(blindAnalysis){ path_point_trans.gameObject.renderer.enabled = false; }
					//set parent
					path_point_trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					// Scale is read back after reparenting, so the stored value is the local scale
					// Unity keeps under this object, while positions are stored in world space.
					path_point_trans.parent = transform;
					//adding pathpoint to list
					if(null != _pathPoints){
						// Without a list the marker is still spawned and the timer still resets;
						// only the record is skipped.
						PathPoint path_point = new PathPoint();
						path_point.x_pos = path_point_trans.position.x; path_point.y_pos = path_point_trans.position.y; path_point.z_pos = path_point_trans.position.z;
						path_point.x_scale = path_point_trans.localScale.x; path_point.y_scale = path_point_trans.localScale.y; path_point.z_scale = path_point_trans.localScale.z;
						path_point.type = PathPointType.InputThird;
						_pathPoints.Add(path_point);
					}
				} else if(path_data.inputRight){
					Transform path_point_trans = Instantiate(pathPointInputRightPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					//do blind analysis?
					if(blindAnalysis){ path_point_trans.gameObject.renderer.enabled = false; }
					//set parent
					path_point_trans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
					path_point_trans.parent = transform;
					//adding pathpoint to list
					if(null != _pathPoints){
						PathPoint path_point = new PathPoint();
						path_point.x_pos = path_point_trans.position.x; path_point.y_pos = path_point_trans.position.y; path_point.z_pos = path_point_trans.position.z;
						path_point.x_scale = path_point_trans.localScale.x; path_point.y_scale = path_point_trans.localScale.y; path_point.z_scale = path_point_trans.localScale.z;
						path_point.type = PathPointType.InputRight;
						_pathPoints.Add(path_point);
					}
				} else if(path_data.inputLeft){
					Transform path_point_trans = Instantiate(pathPointInputLeftPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					//do blind analysis?
					if(blindAnalysis){ path_point_trans.gameObject.renderer.enabled = false; }
					//set parent
					path_point_trans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
					path_point_trans.parent = transform;
					//adding pathpoint to list
					if(null != _pathPoints){
						PathPoint path_point = new PathPoint();
						path_point.x_pos = path_point_trans.position.x; path_point.y_pos = path_point_trans.position.y; path_point.z_pos = path_point_trans.position.z;
						path_point.x_scale = path_point_trans.localScale.x; path_point.y_scale = path_point_trans.localScale.y; path_point.z_scale = path_point_trans.localScale.z;
						path_point.type = PathPointType.InputLeft;
						_pathPoints.Add(path_point);
					}
				} else {
					// Reached only when the timer ran out with no input flag set.
					Transform path_point_trans = Instantiate(pathPointStandardPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					//do blind analysis?
					if(blindAnalysis){ path_point_trans.gameObject.renderer.enabled = false; }
					//set parent
					path_point_trans.localScale = new Vector3(0.2f, 0.2f, 0.2f);
					path_point_trans.parent = transform;
					//adding pathpoint to list
					if(null != _pathPoints){
						PathPoint path_point = new PathPoint();
						path_point.x_pos = path_point_trans.position.x; path_point.y_pos = path_point_trans.position.y; path_point.z_pos = path_point_trans.position.z;
						path_point.x_scale = path_point_trans.localScale.x; path_point.y_scale = path_point_trans.localScale.y; path_point.z_scale = path_point_trans.localScale.z;
						path_point.type = PathPointType.Standard;
						_pathPoints.Add(path_point);
					}
				}

				//setze last_point_time = jetzt
				_lastPoint_time = Time.time;
				
			}
		}
		
	}
}

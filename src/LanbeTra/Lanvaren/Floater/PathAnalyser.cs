/*
 * Records the avatar's path in the Floater mode. Start fetches the avatar transform from the
 * character control singleton. UpdatePath, at most once per pathPointIntervalTime, spawns a marker
 * prefab at the avatar, sizes it from the absolute input accelerations, parents it under this
 * object and appends a matching PathPoint to _pathPoints when that list exists. Samples flagged
 * inputThird use their own prefab and point type, all others are Standard, and SetFilePath names
 * the data file from the generic path and pathFileNumber.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Floater
{
	public class PathAnalyser : PathAnalyserPattern
	{	
		public override void Start()
		{			
			PropertyCenter _instPropertyCenter = PropertyCenterPattern.Instance as PropertyCenter;
			if(null == _instPropertyCenter)
			{
				Debug.Log("PropertyCenter Instance not found!");
			}
						
			CharacterControl _instCharacterControl = CharacterControlPattern.Instance as CharacterControl;
			if(null == _instCharacterControl)
				Debug.Log("CharacterControl Instance not found!");
			
			// UpdatePath spawns each marker at this transform, so it needs a value here before any
			// sampling.
			_avatar_trans = (null != _instCharacterControl) ? _instCharacterControl.AvatarTrans : null;
			if(null == _avatar_trans)
				Debug.Log("Avatar Transform not found!");
		}
		
		protected override void SetFilePath()
		{
			_filePath = GetPathGeneric() + "FloaterPathData" + pathFileNumber.ToString() + ".sorg";
			Debug.Log(_filePath);
		}
		
		public override void UpdatePath(PathData path_data)
		{			
			// With an interval of 0.1, a call 0.05 s after the last point adds nothing.
			if(Time.time - _lastPoint_time > pathPointIntervalTime)
			{				
				if(path_data.inputThird)
				{
					Transform _new_path_point = Instantiate(pathPointInputThirdPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					
					// Hidden markers are still scaled, parented and recorded.
					if(blindAnalysis)
						_new_path_point.gameObject.renderer.enabled = false;
					
					// Scale is clamped from below at 0.2, matching the fixed z scale: x_accel -0.5
					// with pathGlobalScale 2 gives 1.0, while x_accel 0.05 gives 0.1 and is raised
					// to 0.2.
					float _x_scale = Mathf.Abs(path_data.x_accel) * pathGlobalScale;
					if(_x_scale < 0.2f)
						_x_scale = 0.2f;
					
					float _y_scale = Mathf.Abs(path_data.y_accel) * pathGlobalScale;
					if(_y_scale < 0.2f)
						_y_scale = 0.2f;
					
					_new_path_point.localScale = new Vector3(_x_scale, _y_scale, 0.2f);
					_new_path_point.parent = transform;
					
					if(null != _pathPoints)
					{
						// The saved point copies the marker's world position and local scale, so
						// it stores the clamped sizes.
						var _mod_PathPoint = new PathPoint();
						
						_mod_PathPoint.x_pos = _new_path_point.position.x;
						_mod_PathPoint.y_pos = _new_path_point.position.y;
						_mod_PathPoint.z_pos = _new_path_point.position.z;
						
						_mod_PathPoint.x_scale = _new_path_point.localScale.x;
						_mod_PathPoint.y_scale = _new_path_point.localScale.y;
						_mod_PathPoint.z_scale = _new_path_point.localScale.z;
						
						_mod_PathPoint.type = PathPointType.InputThird;
						
						_pathPoints.Add(_mod_PathPoint);
					}
				}
				else
				{
					Transform _new_path_point = Instantiate(pathPointStandardPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
					
					if(blindAnalysis)
						_new_path_point.gameObject.renderer.enabled = false;

					float _x_scale = Mathf.Abs(path_data.x_accel) * pathGlobalScale;
					if(_x_scale < 0.2f)
						_x_scale = 0.2f;
					
					float _y_scale = Mathf.Abs(path_data.y_accel) * pathGlobalScale;
					if(_y_scale < 0.2f)
						_y_scale = 0.2f;
					
					_new_path_point.localScale = new Vector3(_x_scale, _y_scale, 0.2f);
					_new_path_point.parent = transform;
					
					if(null != _pathPoints)
					{
						var _mod_PathPoint = new PathPoint();
						
						_mod_PathPoint.x_pos = _new_path_point.position.x;
						_mod_PathPoint.y_pos = _new_path_point.position.y;
						_mod_PathPoint.z_pos = _new_path_point.position.z;
						
						_mod_PathPoint.x_scale = _new_path_point.localScale.x;
						_mod_PathPoint.y_scale = _new_path_point.localScale.y;
						_mod_PathPoint.z_scale = _new_path_point.localScale.z;
						
						_mod_PathPoint.type = PathPointType.Standard;
						
						_pathPoints.Add(_mod_PathPoint);
					}
				}

				// Stamped only when a point is added, so the interval counts from the last sample.
				_lastPoint_time = Time.time;
			}
		}
	}
}

/*
 * Records the avatar's path by spawning a marker prefab at the avatar's position and, when a list
 * exists, also storing that marker's position, scale and kind as a path point. UpdatePath adds a
 * marker when the configured interval has passed since the last one, or whenever left or right
 * input is present. It picks the right-input, left-input or standard prefab, and right takes
 * precedence over left. Marker width and height follow the absolute x and y acceleration times
 * pathGlobalScale. Start finds the avatar transform through the CharacterControl singleton, and
 * UpdatePath reads its position and rotation.
 */
using UnityEngine;
using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.Hopter
{
	public class PathAnalyser : PathAnalyserPattern
	{	
        #region BEHAVIOUR_OVERRIDES
		/// <summary>
		/// The PropertyCenter lookup only logs when the instance is missing; no value is read from
		/// it.
		/// </summary>
		public override void Start()
		{
			PropertyCenter _propC = PropertyCenterPattern.Instance as PropertyCenter;
			if (null != _propC)
			{
			}
			else
			{
				Debug.Log("PropertyCenter Instance not found!");
			}
			
			CharacterControl _ccInstance = CharacterControlPattern.Instance as CharacterControl;
			if (null == _ccInstance)
			{
				Debug.Log("CharacterControl Instance not found!");
			}
			
			// _avatar_trans stays null when there is no CharacterControl, and UpdatePath then has
			// no position to spawn markers at.
			this._avatar_trans = (null != _ccInstance) ? _ccInstance.AvatarTrans : null;
			if(null == _avatar_trans)
			{
				Debug.Log("Avatar Transform not found!");
			}
		}
		#endregion
        #region PATH_TECHNICAL_METHODS
		/// <summary>
		/// Example: pathFileNumber 3 gives the generic base path followed by HopterPathData3.sorg.
		/// </summary>
		protected override void SetFilePath()
		{
			//Die Properties, falls für Charakter in besonderem Format gehalten, hier belegen
			//hier im Fall keine besonderen Eigenschaften wie im globalen filePath, dann generic getter verwenden
			this._filePath = PathAnalyserPattern.GetPathGeneric() + "HopterPathData" + this.pathFileNumber.ToString() + ".sorg";
		}
		
        #endregion
        #region PATH_LOGIC
		
		public override void UpdatePath(PathData path_data)
		{
			// Any left or right input bypasses the interval, so while input is present each call
			// spawns a marker; otherwise a marker appears only once more than
			// pathPointIntervalTime seconds have passed.
			if (Time.time - this._lastPoint_time > pathPointIntervalTime
			|| path_data.inputRight || path_data.inputLeft)
			{
				#region INPUT_RIGHT
				if (path_data.inputRight)
				{
					Transform _pp = Instantiate(this.pathPointInputRightPrefab, this._avatar_trans.position, this._avatar_trans.localRotation) as Transform;
					
					// In blind analysis, markers are still created and recorded but not drawn.
					if (blindAnalysis)
					{
						_pp.gameObject.renderer.enabled = false;
					}
					
					float _x_scale = Mathf.Abs(path_data.x_accel) * this.pathGlobalScale;
					// Example: x_accel -0.05 with pathGlobalScale 2 gives 0.1, which is raised to
					// the 0.2 floor so a marker never collapses to zero width; the depth is fixed
					// at 0.2.
					if (_x_scale < 0.2f) _x_scale = 0.2f;
					float _y_scale = Mathf.Abs(path_data.y_accel) * this.pathGlobalScale;
					if (_y_scale < 0.2f) _y_scale = 0.2f;
					
					_pp.localScale = new Vector3(_x_scale, _y_scale, 0.2f);
					
					// Assigning parent keeps the world transform, so the localScale read below is
					// relative to this object and differs from the values just set whenever this
					// object is scaled.
					_pp.parent = this.transform;
					
					// The marker is spawned even when the list is null; only the recorded copy is
					// skipped.
					if (null != this._pathPoints)
					{
						Lanvaren.PathPoint p;
						p = new Lanvaren.PathPoint();
						
						// Position is stored in world space, scale as local scale.
						p.x_pos = _pp.position.x;
						p.y_pos = _pp.position.y;
						p.z_pos = _pp.position.z;
						
						p.x_scale = _pp.localScale.x;
						p.y_scale = _pp.localScale.y;
						p.z_scale = _pp.localScale.z;
						
						p.type = Lanvaren.PathPointType.InputRight;
						
						this._pathPoints.Add(p);
					}
				}
				#endregion
				
				#region INPUT_LEFT
				else if (path_data.inputLeft)
				{
					// Same steps as the right-input branch, with the left-input prefab and type.
					Transform _pp = Instantiate(this.pathPointInputLeftPrefab, this._avatar_trans.position, this._avatar_trans.localRotation) as Transform;
					
					if (blindAnalysis)
					{
						_pp.gameObject.renderer.enabled = false;
					}
					
					float _x_scale = Mathf.Abs(path_data.x_accel) * this.pathGlobalScale;
					if (_x_scale < 0.2f) _x_scale = 0.2f;
					
					float _y_scale = Mathf.Abs(path_data.y_accel) * this.pathGlobalScale;
					if (_y_scale < 0.2f) _y_scale = 0.2f;
					
					_pp.localScale = new Vector3(_x_scale, _y_scale, 0.2f);
					
					_pp.parent = this.transform;
					
					if (null != this._pathPoints)
					{
						Lanvaren.PathPoint p;
						p = new Lanvaren.PathPoint();
						
						p.x_pos = _pp.position.x;
						p.y_pos = _pp.position.y;
						p.z_pos = _pp.position.z;
						
						p.x_scale = _pp.localScale.x;
						p.y_scale = _pp.localScale.y;
						p.z_scale = _pp.localScale.z;
						
						p.type = Lanvaren.PathPointType.InputLeft;
						
						this._pathPoints.Add(p);
					}					
				}
				#endregion
				
				#region STANDARD
				else
				{
					// Neither input is present, so this branch is reached only through the
					// interval timer.
					Transform _pp = Instantiate(this.pathPointStandardPrefab, this._avatar_trans.position, this._avatar_trans.localRotation) as Transform;
					
					if (blindAnalysis)
					{
						_pp.gameObject.renderer.enabled = false;
					}
					
					float _x_scale = Mathf.Abs(path_data.x_accel) * this.pathGlobalScale;
					if (_x_scale < 0.2f) _x_scale = 0.2f;
					
					float _y_scale = Mathf.Abs(path_data.y_accel) * this.pathGlobalScale;
					if (_y_scale < 0.2f) _y_scale = 0.2f;
					
					_pp.localScale = new Vector3(_x_scale, _y_scale, 0.2f);
					
					_pp.parent = this.transform;
					
					if (null != this._pathPoints)
					{
						Lanvaren.PathPoint p;
						p = new Lanvaren.PathPoint();
						
						p.x_pos = _pp.position.x;
						p.y_pos = _pp.position.y;
						p.z_pos = _pp.position.z;
						
						p.x_scale = _pp.localScale.x;
						p.y_scale = _pp.localScale.y;
						p.z_scale = _pp.localScale.z;
						
						p.type = Lanvaren.PathPointType.Standard;
						
						this._pathPoints.Add(p);
					}
				}
				#endregion
				
				//Zeitpunkt letzte POint-Erstellung aktuelisieren
				this._lastPoint_time = Time.time;
			}
		}
		#endregion
	} //class
} //namespace

/*
 * Detects terrain contact for the avatar. Trigger callbacks count the terrain colliders being
 * touched, and only while that count is above zero does GetSurfaceCollisionData cast short rays
 * from the avatar toward the eight test points to classify floor, ceiling, walls, corners and
 * diagonal spikes. The result comes back as a SurfaceCollisionData value that also carries the
 * floor normal and its signed angle from up. CheckFloorSurfacePass casts the floor ray regardless
 * of contact and returns a resting height. Start sets the shared gravity from the property values
 * and finds the avatar transform, which both ray methods use.
 */
using UnityEngine;
using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.Hopter
{
	public class WorldPhysics : WorldPhysicsPattern
	{
		#region FIELDS
		
		#region VARS_BEHAVIOUR_DEFAULT
		/// <summary>
		/// Every ray is limited to 5 units. A floor counts within 2.7, a ceiling within 7, and
		/// walls and diagonals within 2; because 7 is above the cast length, any ceiling hit the
		/// ray returns qualifies.
		/// </summary>
		private const float CAST_LENGTH = 5.0f;
		private const float CEIL_COLLISION_DIST = 7.0f;
		private const float WALL_COLLISION_DIST = 2.0f;
		/// <summary>
		/// Also the height that CheckFloorSurfacePass adds to a floor hit.
		/// </summary>
		private const float LANDED_DIST = 2.7f;
		
		//cast of Kugel
		//raycasts -> für collsiions
		public Transform	testPoint000_trans;
		/// <summary>
		/// Only the direction from the avatar to each test point matters; the ray length comes from
		/// CAST_LENGTH, not from the distance to the point.
		/// </summary>
		public Transform 	testPoint045_trans;
		public Transform 	testPoint090_trans;
		public Transform 	testPoint135_trans;
		public Transform 	testPoint180_trans;
		public Transform 	testPoint225_trans;
		public Transform 	testPoint270_trans;
		public Transform 	testPoint315_trans;

		//Layer
		private LayerMask				_lay_terrain = (1 << 20 | 1 << 21 | 1 << 22 | 1 << 13); //Layer [20, 21, 22, 13]
		
		/// <summary>
		/// Set in Start from the CharacterControl singleton; both ray methods read its position.
		/// </summary>
		private Transform				_avatar_trans;
		
		#endregion
		
		#region VARS_TRIGGER_CHECK
		/// <summary>
		/// Number of terrain triggers currently overlapped, raised on enter and lowered on exit.
		/// </summary>
		private int					_hasHitTerrain;
		#endregion
		
		#region DATASTRUCTURES
		#region STRUCT_SURFACECOLLISIONDATA
		/// <summary>
		/// Result of one GetSurfaceCollisionData call; hasHitSurface is set alongside any floor,
		/// ceiling, wall or spike flag, but not alongside corner flags alone.
		/// </summary>
		public struct SurfaceCollisionData
		{
			//ist irgendeine kollision in irgendeinem testvektor eingetreten?
			public bool	hasHitSurface;
			
			public bool	hasHitFloor;
			public bool	hasHitCeiling; 
			public bool	hasHitRightWall; 
			public bool	hasHitLeftWall;
			
			public bool	hasHitSpike045;
			public bool	hasHitSpike135;
			public bool	hasHitSpike225;
			public bool	hasHitSpike315;
			
			public bool	hasHitCorner045;
			public bool	hasHitCorner135;
			public bool	hasHitCorner225;
			public bool	hasHitCorner315;
			
			/// <summary>
			/// Defaults to Vector2.up and an angle of 0; only the floor ray changes them.
			/// </summary>
			public Vector2 	surface_norm;
			public float	surface_angle;
		}
		#endregion
		#endregion
		
		#endregion
		
		#region METHODS
				
		#region BEHAVIOUR_OVERRIDES
		//Setze Standardwerte beim Laden
		public override void Awake()
		{
			base.Awake();

			if(debug)
			Debug.Log("OVERRIDE WorldPhysicsPattern Awake() called!");
			
			Init();
		}
		
		public override void Start()
		{
			if(debug)
			Debug.Log("OVERRIDE WorldPhysicsPattern Start() called!");

			PropertyCenter _propC = PropertyCenterPattern.Instance as PropertyCenter;
			if ( null != _propC )
			{
				// Example with the defaults: -4 * 6 = -24. This writes a static field of
				// WorldPhysicsPattern; without a PropertyCenter it keeps its earlier value.
				WorldPhysicsPattern.acceleration_gravity = _propC.gravityAcceleration * _propC.globalForceScale;
			}
			else if(debug)
			{
				Debug.Log("PropertyCenter Instance not found!");
			}
			
			CharacterControl _ccInstance = CharacterControlPattern.Instance as CharacterControl;
			if (null == _ccInstance)
			{
				Debug.Log("CharacterControl Instance not found!");
			}
			
			this._avatar_trans = (null != _ccInstance) ? _ccInstance.AvatarTrans : null;
			if(debug && null == _avatar_trans)
			Debug.Log("Avatar Transform not found!");
		}

		protected override void Init()
		{
			if(debug)
			Debug.Log("OVERRIDE WorldPhysicsPattern Init() called!");
		}
		#endregion
		
		#region TRIGGER_BEHAVIOUR
		/// <summary>
		/// Terrain contact counts the terrain colliders touched, so leaving one of two that meet
		/// keeps the contact with the other.
		/// </summary>
		public void OnTriggerEnter2D(Collider2D c)
		{
			int _layer = c.gameObject.layer;

			//Avatar hat Boden erreicht
			if (_layer == 20 || _layer == 21 || _layer == 22 || _layer == 13)
			{
				// These are the same four layers as in _lay_terrain, so triggers and rays agree on
				// what counts as terrain.
				this._hasHitTerrain++;
			}
		}
		
		public void OnTriggerExit2D(Collider2D c)
		{
			int _layer = c.gameObject.layer;

			//Avatar hat Boden verlassen
			if (_layer == 20 || _layer == 21 || _layer == 22 || _layer == 13)
			{
				this._hasHitTerrain--;
			}
		}

		#endregion

		/// <summary>
		/// Casts toward testPoint180 and returns the hit's y plus 2.7, or 0 when nothing lies
		/// within 5 units; for example, a hit at y = 10 returns 12.7.
		/// </summary>
		public float CheckFloorSurfacePass()
		{
			Vector2 _ray_origin;
			Vector2 _testVector;

			RaycastHit2D _hit;

			Collider2D _collIsFloor;

			//Ursprungspunkt des Raycasts übernehmen
			_ray_origin.x = this._avatar_trans.position.x;
			_ray_origin.y = this._avatar_trans.position.y;

			//Wandvektor anhand des Testvektors und counterdirection errechnen
			_testVector.x = this.testPoint180_trans.position.x - this._avatar_trans.position.x;
			_testVector.y = this.testPoint180_trans.position.y - this._avatar_trans.position.y;

			_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);

			_collIsFloor = _hit.collider;

			if (null != _collIsFloor)
			{
				return _hit.point.y + LANDED_DIST;
			}
			
			return 0.0f;
		}

		#region CHECK_NEW_SURFACE_COLLISIONDATA
		public SurfaceCollisionData GetSurfaceCollisionData()
		{
			Vector2 _ray_origin;
			Vector2 _testVector;
			
			RaycastHit2D _hit;
			RaycastHit2D _floorHit;

			SurfaceCollisionData _surfaceCollData = new SurfaceCollisionData();
			_surfaceCollData.hasHitSurface		= false;
			
			_surfaceCollData.hasHitFloor		= false;
			_surfaceCollData.hasHitCeiling		= false;
			_surfaceCollData.hasHitRightWall	= false;
			_surfaceCollData.hasHitLeftWall		= false;
			
			_surfaceCollData.hasHitSpike045		= false;
			_surfaceCollData.hasHitSpike135		= false;
			_surfaceCollData.hasHitSpike225		= false;
			_surfaceCollData.hasHitSpike315		= false;

			_surfaceCollData.hasHitCorner045	= false;
			_surfaceCollData.hasHitCorner135	= false;
			_surfaceCollData.hasHitCorner225	= false;
			_surfaceCollData.hasHitCorner315	= false;
			
			// With no terrain contact, the value returned has every flag false, an upward normal
			// and an angle of 0.
			_surfaceCollData.surface_norm		= Vector2.up;
			_surfaceCollData.surface_angle		= 0.0f;
			
			//Wenn TerrainContact gemeldet wurde, evaluiere die RAYCASTS.
			//Wenn Spieler also in der Luft ist, wird keine Evaluation betrieben
			if (this._hasHitTerrain > 0)
			{
				#region FLOOR_AND_CEILLING_COLLISION
				#region EVAL_FLOOR
				//Ursprungspunkt des Raycasts übernehmen
				_ray_origin.x = this._avatar_trans.position.x;
				_ray_origin.y = this._avatar_trans.position.y;

				//Wandvektor anhand des Testvektors und counterdirection errechnen
				_testVector.x = this.testPoint180_trans.position.x - this._avatar_trans.position.x;
				_testVector.y = this.testPoint180_trans.position.y - this._avatar_trans.position.y;
				
				// _floorHit is kept apart from _hit because its normal is needed later for the
				// body rotation.
				_floorHit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
				
				if(_floorHit.collider)
				{
					// The floor test compares plain distance with 2.7, while the other tests
					// compare squared distance with a squared limit; both decide the same distance
					// question.
					float _testVecMag = (_floorHit.point - _ray_origin).magnitude;
					if(_testVecMag < LANDED_DIST)
					{
						_surfaceCollData.hasHitFloor = true;
						_surfaceCollData.hasHitSurface = true;
					}
				}
				#endregion	
				#region EVAL_CEILING
				// The ceiling is tested only when no floor was found, so floor and ceiling are
				// never both set.
				if(!_surfaceCollData.hasHitFloor)
				{
					//Wandvektor anhand des Testvektors und counterdirection errechnen
					_testVector.x = this.testPoint000_trans.position.x - this._avatar_trans.position.x;
					_testVector.y = this.testPoint000_trans.position.y - this._avatar_trans.position.y;
					
					_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
					
					if(_hit.collider)
					{
						float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
						if(_testVecMag < CEIL_COLLISION_DIST * CEIL_COLLISION_DIST)
						{
							_surfaceCollData.hasHitCeiling = true;
							_surfaceCollData.hasHitSurface = true;
						}
					}
				}
				#endregion
				#endregion

				#region WALL_COLLISION

				#region EVAL_WALLRIGHT
				//Wandvektor anhand des Testvektors und counterdirection errechnen
				_testVector.x = this.testPoint090_trans.position.x - this._avatar_trans.position.x;
				_testVector.y = this.testPoint090_trans.position.y - this._avatar_trans.position.y;

				_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
				
				if(_hit.collider)
				{
					float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
					if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
					{
						_surfaceCollData.hasHitRightWall = true;
						_surfaceCollData.hasHitSurface = true;
					}
				}
				#endregion
				#region EVAL_WALLLEFT
				// The left wall is tested only when there is no right wall, so at most one wall
				// flag is set.
				if(!_surfaceCollData.hasHitRightWall)
				{
					//Wandvektor anhand des Testvektors und counterdirection errechnen
					_testVector.x = this.testPoint270_trans.position.x - this._avatar_trans.position.x;
					_testVector.y = this.testPoint270_trans.position.y - this._avatar_trans.position.y;
	
					_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
					
					if(_hit.collider)
					{
						float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
						if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
						{
							_surfaceCollData.hasHitLeftWall = true;
							_surfaceCollData.hasHitSurface = true;
						}
					}
				}
				#endregion
				
				#region EVAL_CORNERS
				// At most one of floor and ceiling and at most one wall is set, and the chain is
				// else-if, so at most one corner is set; for example, floor plus left wall gives
				// Corner225.
				if(_surfaceCollData.hasHitCeiling && _surfaceCollData.hasHitRightWall)
				{
					_surfaceCollData.hasHitCorner045 = true;
				}
				else if(_surfaceCollData.hasHitFloor && _surfaceCollData.hasHitRightWall)
				{
					_surfaceCollData.hasHitCorner135 = true;
				}
				else if(_surfaceCollData.hasHitFloor && _surfaceCollData.hasHitLeftWall)
				{
					_surfaceCollData.hasHitCorner225 = true;
				}
				else if(_surfaceCollData.hasHitCeiling && _surfaceCollData.hasHitLeftWall)
				{
					_surfaceCollData.hasHitCorner315 = true;
				}
				#endregion
				#endregion
				
				#region SPIKE_COLLISION
				// Diagonal rays run only when no floor or wall was found, so a ceiling hit alone
				// still allows them. Each diagonal is tried only if the earlier ones missed, in
				// the order 045, 315, 135, 225, so at most one spike flag is set.
				if(!_surfaceCollData.hasHitFloor
				&& !_surfaceCollData.hasHitLeftWall
				&& !_surfaceCollData.hasHitRightWall
				&& !_surfaceCollData.hasHitLeftWall)
				{
					
					#region EVAL_SPIKE_RIGHTCEILING
					//Wandvektor anhand des Testvektors und counterdirection errechnen
					_testVector.x = this.testPoint045_trans.position.x - this._avatar_trans.position.x;
					_testVector.y = this.testPoint045_trans.position.y - this._avatar_trans.position.y;
					
					_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
					
					if(_hit.collider)
					{
						float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
						if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
						{
							_surfaceCollData.hasHitSpike045 = true;
							_surfaceCollData.hasHitSurface = true;
						}
					}
					#endregion
					
					#region EVAL_SPIKE_RIGHTFLOOR
					if(!_surfaceCollData.hasHitSpike045)
					{
						//Wandvektor anhand des Testvektors und counterdirection errechnen
						_testVector.x = this.testPoint315_trans.position.x - this._avatar_trans.position.x;
						_testVector.y = this.testPoint315_trans.position.y - this._avatar_trans.position.y;
						
						_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
						
						if(_hit.collider)
						{
							float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
							if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
							{
								_surfaceCollData.hasHitSpike315 = true;
								_surfaceCollData.hasHitSurface = true;
							}
						}
					}
					#endregion
					
					#region EVAL_SPIKE_LEFTCEILING
					if(!_surfaceCollData.hasHitSpike045
					&& !_surfaceCollData.hasHitSpike315)
					{
						//Wandvektor anhand des Testvektors und counterdirection errechnen
						_testVector.x = this.testPoint135_trans.position.x - this._avatar_trans.position.x;
						_testVector.y = this.testPoint135_trans.position.y - this._avatar_trans.position.y;
						
						_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
						
						if(_hit.collider)
						{
							float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
							if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
							{
								_surfaceCollData.hasHitSpike135 = true;
								_surfaceCollData.hasHitSurface = true;
							}
						}
					}
					#endregion
					
					#region EVAL_SPIKE_LEFTFLOOr
					if(!_surfaceCollData.hasHitSpike045
					&& !_surfaceCollData.hasHitSpike315
					&& !_surfaceCollData.hasHitSpike135)
					{
						//Wandvektor anhand des Testvektors und counterdirection errechnen
						_testVector.x = this.testPoint225_trans.position.x - this._avatar_trans.position.x;
						_testVector.y = this.testPoint225_trans.position.y - this._avatar_trans.position.y;
						
						_hit = Physics2D.Raycast(_ray_origin, _testVector, CAST_LENGTH, this._lay_terrain);
						
						if(_hit.collider)
						{
							float _testVecMag = (_hit.point - _ray_origin).sqrMagnitude;
							if(_testVecMag < WALL_COLLISION_DIST * WALL_COLLISION_DIST)
							{
								_surfaceCollData.hasHitSpike225 = true;
								_surfaceCollData.hasHitSurface = true;
							}
						}
					}
					#endregion
				}
				#endregion
				
				#region CALC_BODY_ROTATION
				if(_surfaceCollData.hasHitFloor)
				{
					_surfaceCollData.surface_norm = _floorHit.normal;
					// Vector2.Angle is unsigned, from 0 to 180, so the sign comes from the
					// normal's x. Example: a normal of (-0.5, 0.866) gives 30, which is stored as
					// -30.
					_surfaceCollData.surface_angle = Vector2.Angle(Vector2.up, _surfaceCollData.surface_norm);
					
					//Körpervektor zeigt in die andere Richtung
					if(_surfaceCollData.surface_norm.x < 0.0f)
					{
						_surfaceCollData.surface_angle *= -1.0f;
					}
				}
				#endregion
				
			}
			
			return _surfaceCollData;
		}
		#endregion
		
		#endregion
	} //class
} //namespace

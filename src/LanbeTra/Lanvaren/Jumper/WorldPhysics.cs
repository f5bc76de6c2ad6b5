/*
 * Answers 2D collision questions for the jumping avatar against terrain, using a layer mask of
 * layers 13, 20, 21, 22 and 27. Trigger callbacks keep a running count of overlapping terrain
 * colliders. CheckFloorSurfacePass casts toward a marker transform to find a floor height.
 * CheckCollisionForInput tests a target position with an optional overlap precheck and a fan of
 * raycasts around the force direction. It returns the plain InputCollisionData struct, whose
 * default value means nothing was hit.
 */
using UnityEngine;

/**
 * Berechnung ob Collision vorliegt oder nicht je nach aktuellem Sorgen-Commit.
 * 
 * @file	WorldPhysics.cs
 * @date	Created on 16.12.2013
 */
namespace LanbeTra.Lanvaren.Jumper {
	public class WorldPhysics : WorldPhysicsPattern {
		public struct SurfaceCollisionData 
		{
			
			public bool hasHitFloor;
			public bool hasHitRightWall;
			public bool hasHitLeftWall;
			public bool hasHitCeiling;
			public bool hasHitSpike045;
			public bool hasHitSpike135;
			public bool hasHitSpike225;
			public bool hasHitSpike315;
			public bool hasHitCorner045;
			public bool hasHitCorner135;
			public bool hasHitCorner225;
			public bool hasHitCorner315;
			public Vector2 surface_norm;
			public Vector2 surfaceHitPoint;
			public float surface_angle;
			public float surface_dist;
			public float landing_dist;
			public float heading_angle;
			
		}
		
		public struct InputCollisionData 
		{
			
			public bool hasHitSomething;
			
			public bool hasHitFloor;
			public bool hasHitRightWall;
			public bool hasHitLeftWall;
			public bool hasHitCeiling;
			public bool hasHitDeath;
			
			public bool stickyLayer;
			public bool nonStickableLayer;
			
			public Vector2 surface_norm;
			public Vector2 surfaceHitPoint;
			
			public float surface_dist;
			public float landing_dist;
			
			public Vector2 characterTranslation;
		}
		
		public Transform testPoint000_trans;
		public Transform testPoint045_trans;
		public Transform testPoint090_trans;
		public Transform testPoint135_trans;
		public Transform testPoint180_trans;
		public Transform testPoint225_trans;
		public Transform testPoint270_trans;
		public Transform testPoint315_trans;
		
		private Transform _avatar_trans;
		
		private PropertyCenter _propertyCenter;
		
		/// <summary>
		/// Result of the last overlap precheck, reused when precheckUseOld is passed. It starts
		/// true, so a reuse before any precheck still runs the raycasts.
		/// </summary>
		private bool _oldPrecheckHit = true;
		
		private LayerMask _lay_terrain = ((1 << 13) | (1 << 20) | (1 << 21) | (1 << 22) | (1 << 27));
		
		private float _collisionRadius ;
		private const float CAST_LENGTH = 10f;
		private const float CEIL_COLLISION_DIST = 2.01f;
		private const float WALL_COLLISION_DIST = 1.01f;
		private const float LANDED_DIST = 2.7f;
		private const float LANDED_BUFFER = 0.6f;
		/// <summary>
		/// Counts entered minus exited trigger colliders on layers 20, 21, 22 and 27; layer 13 is
		/// in the raycast mask but is not counted.
		/// </summary>
		private int _hasHitTerrain;
		
		#region mono methods
		public override void Awake() {
			base.Awake();
			
			_avatar_trans = transform;
			
			Init();
		}
		
		public override void Start() {
			_propertyCenter = PropertyCenterPattern.Instance as PropertyCenter;
			
			if(_propertyCenter != null) {
				// If this is skipped, the radius stays 0 and the four angled rays in
				// CheckCollisionForInput have zero length.
				_collisionRadius = _propertyCenter.collisionRadius;
			}
			else if(debug) {
				Debug.Log("There is no PropertyCenter in CharacterControl");
				Debug.Break();
			}
		}
		#endregion
		
		#region methods
		
		protected override void Init() {
			if(debug) {
				Debug.Log("OVERRIDE WorldPhysicsPattern Init() called!");
			}
		}
		
		public void OnTriggerEnter2D(Collider2D c) {
			int _colliderLayer = c.gameObject.layer;
			
			if(_colliderLayer == 20 || _colliderLayer == 21 || _colliderLayer == 22 || _colliderLayer == 27) {
				_hasHitTerrain++;
			}
		}
		
		public void OnTriggerExit2D(Collider2D c) {
			int _colliderLayer = c.gameObject.layer;
			
			if(_colliderLayer == 20 || _colliderLayer == 21 || _colliderLayer == 22 || _colliderLayer == 27) {
				_hasHitTerrain--;
			}
		}
		
		public float CheckFloorSurfacePass() {
			// Casts from the avatar toward testPoint180_trans, up to CAST_LENGTH. It returns the
			// hit's y plus LANDED_DIST, or 0 when nothing is hit.
			Vector2 _cast_dir = testPoint180_trans.position - _avatar_trans.position;
			
			RaycastHit2D _rc_hit = Physics2D.Raycast(_avatar_trans.position, _cast_dir, CAST_LENGTH, _lay_terrain);
			
			if(null != _rc_hit.collider) {
				return _rc_hit.point.y + LANDED_DIST;
			}
			
			return 0;
		}
		
		public InputCollisionData CheckCollisionForInput(Vector2 _force, Vector3 targetPos, bool precheckNew, bool precheckUseOld, Vector2 frameTranslation) {
			InputCollisionData _input_data = new InputCollisionData();
			
			bool _doCheck = true;
			
			// There are three precheck modes. precheckNew looks for terrain within 1.5 of the
			// target and stores the answer. precheckUseOld reuses that answer. With neither flag,
			// the cache is set false but the raycasts still run.
			if(precheckNew) {
				Collider2D _rc = Physics2D.OverlapCircle(new Vector2(targetPos.x, targetPos.y), 1.5f, _lay_terrain);
				
				_doCheck = _rc != null;
				
				_oldPrecheckHit = _doCheck;
			} else if(precheckUseOld) {
				_doCheck = _oldPrecheckHit;
			} else {
				_oldPrecheckHit = false;
			}
			
			if(!_doCheck) {
				// Returned untouched: all flags false and all vectors zero.
				return _input_data;
			}
			
			// The first ray follows the force up to CAST_LENGTH. The next four are turned -45,
			// +45, -90 and +90 degrees about Z and reach only _collisionRadius. The first ray
			// whose hit lies within range wins.
			RaycastHit2D _rc_hit = Physics2D.Raycast(targetPos, _force, CAST_LENGTH, _lay_terrain);
			
			bool _casted = false;
			Vector2 _targetPos2D = targetPos;
			
			if(_rc_hit.collider != null) {
				// The accept range grows with speed: LANDED_DIST plus the distance covered in one
				// fixed step. Example: a force length of 20 and a 0.02 step give 2.7 + 0.4 = 3.1,
				// so a hit 3.5 away is passed over for the next ray.
				if((_rc_hit.point - _targetPos2D).magnitude < (LANDED_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)) {
					_casted = true;
					if(debug) {
						Debug.DrawRay(targetPos, _force, Color.red, 1.5f);
					}
				}
			}
			
			if(!_casted) {
				_rc_hit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(-45, Vector3.forward) * _force, _collisionRadius, _lay_terrain);
				
				if(_rc_hit.collider != null) {
					if((_rc_hit.point - _targetPos2D).magnitude < (LANDED_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)) {
						_casted = true;
						if(debug) {
							Debug.DrawRay(targetPos, Quaternion.AngleAxis(-45, Vector3.forward) * _force, Color.green, 1.5f);
						}
					}
				}
			}
			
			if(!_casted) {
				_rc_hit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(45, Vector3.forward) * _force, _collisionRadius, _lay_terrain);
				
				if(_rc_hit.collider != null) {
					if((_rc_hit.point - _targetPos2D).magnitude < (LANDED_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)) {
						_casted = true;
						if(debug) {
							Debug.DrawRay(targetPos, Quaternion.AngleAxis(45, Vector3.forward) * _force, Color.blue, 1.5f);
						}
					}
				}
			}
			
			if(!_casted) {
				_rc_hit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(-90, Vector3.forward) * _force, _collisionRadius, _lay_terrain);
				
				if(_rc_hit.collider != null) {
					if((_rc_hit.point - _targetPos2D).magnitude < (LANDED_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)) {
						_casted = true;
						if(debug) {
							Debug.DrawRay(targetPos, Quaternion.AngleAxis(-90, Vector3.forward) * _force, Color.magenta, 0.5f);
						}
					}
				}
			}
			
			if(!_casted) {
				_rc_hit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(90, Vector3.forward) * _force, _collisionRadius, _lay_terrain);
				
				if(_rc_hit.collider != null) {
					if((_rc_hit.point - _targetPos2D).magnitude < (LANDED_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)) {
						_casted = true;
						if(debug) {
							Debug.DrawRay(targetPos, Quaternion.AngleAxis(90, Vector3.forward) * _force, Color.yellow, 1.5f);
						}
					}
				}
			}
			
			if(_casted) {
				// Filled from whichever ray was accepted; landing_dist goes negative when the
				// surface is nearer than LANDED_DIST.
				float surfaceDistance = (_rc_hit.point - new Vector2(targetPos.x, targetPos.y)).magnitude;
				
				// The layer flags come from the hit transform's object.
				_input_data.stickyLayer = _rc_hit.transform.gameObject.layer == 27;
				_input_data.nonStickableLayer = _rc_hit.transform.gameObject.layer == 22;
				
				_input_data.surface_dist = surfaceDistance;
				
				_input_data.landing_dist = surfaceDistance - LANDED_DIST;
				
				_input_data.hasHitSomething = true;
				
				_input_data.surfaceHitPoint = _rc_hit.point;
				
				_input_data.surface_norm = _rc_hit.normal;
				
				// Offset from the target position to the hit point.
				_input_data.characterTranslation = _rc_hit.point - new Vector2(targetPos.x, targetPos.y);
				
				_input_data.hasHitDeath = _rc_hit.transform.gameObject.layer == 13;
			}
			
			return _input_data;
		}
		#endregion
	}
}

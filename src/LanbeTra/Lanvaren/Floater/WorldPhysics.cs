/*
 * Answers raycast terrain queries for the Floater avatar against layers 13, 20, 21 and 22.
 * GetSurfaceCollisionData casts from the avatar toward eight test points and reports the nearest
 * hit's normal and angle. CheckCollisionForInput probes from a target position along a force
 * direction and then up to four rotated directions, stopping at the first accepted hit.
 * CheckFollowupCollision looks behind a direction for terrain tagged MovingTerrain. Start must run
 * before these queries, since it fetches the avatar transform and takes the cast distance from
 * this object's circle collider radius.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Floater
{
	public class WorldPhysics : WorldPhysicsPattern
	{
		private const float CAST_LENGTH = 10000.0f;
		private const float CEIL_COLLISION_DIST = 2.01f;
		private const float WALL_COLLISION_DIST = 1.01f;
		private const float LANDED_DIST = 4.7f;
		private const float LANDED_BUFFER = 0.6f;
		private const float COLLIDER_LENGTH = 4.7f;
		private const float TERRAIN_DIST = 4.7f;
		/// <summary>
		/// Bit mask of layers 13, 20, 21 and 22; OnTriggerEnter2D tests the same four numbers, and
		/// CheckCollisionForInput flags hits on 13 as death and on 22 as non-stickable.
		/// </summary>
		private LayerMask _lay_terrain = (1<<13) | (1<<20) | (1<<21) | (1<<22);

		/// <summary>
		/// Replaced in Start by the collider radius, so 8 applies only to casts made before Start.
		/// </summary>
		private float _cast_dist = 8.0f;

		/// <summary>
		/// Ray targets for GetSurfaceCollisionData; only their direction from the avatar matters,
		/// since each cast is _cast_dist long.
		/// </summary>
		public Transform testPoint000_trans;
		public Transform testPoint045_trans;
		public Transform testPoint090_trans;
		public Transform testPoint135_trans;
		public Transform testPoint180_trans;
		public Transform testPoint225_trans;
		public Transform testPoint270_trans;
		public Transform testPoint315_trans;
		
		private bool _hasHitTerrain = true;
		
		private Transform _avatar_trans;
		
		/// <summary>
		/// Filled by CheckCollisionForInput; every field keeps its default false or zero when
		/// nothing is hit.
		/// </summary>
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
		
		/// <summary>
		/// surface_angle is in degrees within [0, 360).
		/// </summary>
		public struct SurfaceCollisionData
		{
			public bool hasHitSurface;
			public Vector2 surface_norm;
			public float surface_angle;
		}

		/// <summary>
		/// Both vectors stay zero when collision is false.
		/// </summary>
		public struct FollowUpCollsionData
		{
			public bool collision;
			public Vector2 collision_norm;
			public Vector2 collision_pos;
		}
		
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
			
			PropertyCenter _instPropertyCenter = PropertyCenterPattern.Instance as PropertyCenter;
			if(null == _instPropertyCenter)
			{
				if(debug)
					Debug.Log("PropertyCenter Instance not found!");
			}
						
			CharacterControl _instCharacterControl = CharacterControlPattern.Instance as CharacterControl;
			if(null == _instCharacterControl)
				Debug.Log("CharacterControl Instance not found!");
			
			_avatar_trans = (null != _instCharacterControl) ? _instCharacterControl.AvatarTrans : null;
			if(null == _avatar_trans)
				Debug.Log("Avatar Transform not found!");

			// This object needs a CircleCollider2D, since the radius is read without a check.
			CircleCollider2D col = gameObject.collider2D as CircleCollider2D;
			_cast_dist = col.radius;
		}
		
		protected override void Init()
		{
			if(debug)
				Debug.Log("OVERRIDE WorldPhysicsPattern Init() called!");

		}

		public void OnTriggerEnter2D(Collider2D c)
		{
			int _objectLayer = c.gameObject.layer;
			if(_objectLayer == 20 || _objectLayer == 21 || _objectLayer == 22 || _objectLayer == 13)
			{
				// Set here only; nothing in this class clears it.
				_hasHitTerrain = true;
			}
		}

		public void OnTriggerExit2D(Collider2D c)
		{
		}
		
		public SurfaceCollisionData GetSurfaceCollisionData()
		{
			// With no hit the result is an upward normal and angle 0.
			SurfaceCollisionData isColl = new SurfaceCollisionData();
			isColl.hasHitSurface = false;
			
			isColl.surface_norm = Vector2.up;
			isColl.surface_angle = 0.0f;
			
			Vector3 _from = _avatar_trans.position;
			// Starting at CAST_LENGTH, far beyond a _cast_dist ray, lets the first hit from any
			// ray become the nearest even when the first ray missed.
			float _len = CAST_LENGTH;
			RaycastHit2D isCollHit;
			
			Vector2 _dirNorm = testPoint000_trans.position - _from;
			isCollHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != isCollHit.collider)
			{
				isColl.hasHitSurface = true;
				_len = isCollHit.distance;
			}
			
			RaycastHit2D _tmpHit;
			
			_dirNorm = testPoint045_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				// Strict less-than keeps the earlier ray on ties, so the order 000 to 315 settles
				// equal distances.
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint090_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint135_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint180_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint225_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint270_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			_dirNorm = testPoint315_trans.position - _from;
			_tmpHit = Physics2D.Raycast(_from, _dirNorm, _cast_dist, _lay_terrain);
			
			if(null != _tmpHit.collider)
			{
				isColl.hasHitSurface = true;
				float _newLen = _tmpHit.distance;
				if(_newLen < _len)
				{
					_len = _newLen;
					isCollHit = _tmpHit;
				}
			}
			
			if(isColl.hasHitSurface)
			{
				isColl.surface_norm = isCollHit.normal;
				isColl.surface_angle = Vector2.Angle(Vector2.up, isColl.surface_norm);
				
				// Vector2.Angle gives 0 to 180; normals leaning right are mirrored past 180.
				// Normal (1, 0) gives 90, then -90, then 270; normal (-1, 0) stays 90.
				if(isColl.surface_norm.x > 0.0f)
					isColl.surface_angle *= -1.0f;
				
				if(isColl.surface_angle < 0.0f)
					isColl.surface_angle += 360.0f;
			}
	
			return isColl;
		}
		
		public InputCollisionData CheckCollisionForInput(Vector2 _force, Vector3 targetPos)
		{
			InputCollisionData isColl = new InputCollisionData();
			
			// Forces shorter than TERRAIN_DIST are stretched to that length in the same direction.
			if(_force.magnitude < TERRAIN_DIST)
				_force = _force.normalized * TERRAIN_DIST;
			
			bool _hasHit = false;
			Vector2 _center = targetPos;
			// Each cast is TERRAIN_DIST long whatever the force, so the force sets only direction
			// here; its length enters the acceptance bound.
			RaycastHit2D isCollHit = Physics2D.Raycast(targetPos, _force, TERRAIN_DIST, _lay_terrain);

			if(debug)
				Debug.DrawRay(targetPos, _force, Color.cyan);

			// A hit counts if closer than TERRAIN_DIST plus one fixed step of travel at the
			// force's magnitude: length 10 with fixedDeltaTime 0.02 gives 4.9. A hit on a
			// TERRAIN_DIST ray is never farther than 4.7, so any nonzero force accepts every hit.
			if(isCollHit.collider != null && (isCollHit.point - _center).magnitude < TERRAIN_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)
			{
				_hasHit = true;

				if(debug)
					Debug.DrawRay(targetPos, _force.normalized * TERRAIN_DIST, Color.red, 1.5f);
			}

			if(!_hasHit)
			{
				// Fallback order is -45 (clockwise), +45, -90, then +90 degrees about z from the
				// force; the first accepted hit wins and later directions are not cast.
				isCollHit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(-45, Vector3.forward) * _force, TERRAIN_DIST, _lay_terrain);

				if(isCollHit.collider != null && (isCollHit.point - _center).magnitude < TERRAIN_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)
				{
					_hasHit = true;

					if(debug)
						Debug.DrawRay(targetPos, Quaternion.AngleAxis(-45, Vector3.forward) * _force, Color.green, 1.5f);
				}
			}

			if(!_hasHit)
			{
				isCollHit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(45, Vector3.forward) * _force, TERRAIN_DIST, _lay_terrain);

				if(isCollHit.collider != null && (isCollHit.point - _center).magnitude < TERRAIN_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)
				{
					_hasHit = true;

					if(debug)
						Debug.DrawRay(targetPos, Quaternion.AngleAxis(45, Vector3.forward) * _force, Color.blue, 1.5f);
				}
			}

			if(!_hasHit)
			{
				isCollHit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(-90, Vector3.forward) * _force, TERRAIN_DIST, _lay_terrain);

				if(isCollHit.collider != null && (isCollHit.point - _center).magnitude < TERRAIN_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)
				{
					_hasHit = true;

					if(debug)
						Debug.DrawRay(targetPos, Quaternion.AngleAxis(-90, Vector3.forward) * _force, Color.magenta, 0.5f);
				}
			}

			if(!_hasHit)
			{
				isCollHit = Physics2D.Raycast(targetPos, Quaternion.AngleAxis(90, Vector3.forward) * _force, TERRAIN_DIST, _lay_terrain);

				if(isCollHit.collider != null && (isCollHit.point - _center).magnitude < TERRAIN_DIST + Mathf.Sqrt(_force.sqrMagnitude) * Time.fixedDeltaTime)
				{
					_hasHit = true;
					
					if(debug)
						Debug.DrawRay(targetPos, Quaternion.AngleAxis(90, Vector3.forward) * _force, Color.yellow, 1.5f);
				}
			}
			
			if(_hasHit)
			{
				// landing_dist is zero or negative because accepted hits lie within TERRAIN_DIST:
				// a hit 3.2 away gives -1.5.
				float _dist = (isCollHit.point - new Vector2(targetPos.x, targetPos.y)).magnitude;
				
				isColl.stickyLayer = isCollHit.transform.gameObject.layer == 27;
				isColl.nonStickableLayer = isCollHit.transform.gameObject.layer == 22;
				isColl.surface_dist = _dist;
				isColl.landing_dist = _dist - TERRAIN_DIST;
				isColl.hasHitSomething = true;
				isColl.surfaceHitPoint = isCollHit.point;
				isColl.surface_norm = isCollHit.normal;
				// The vector from targetPos to the hit point, with length surface_dist.
				isColl.characterTranslation = isCollHit.point - new Vector2(targetPos.x, targetPos.y);
				isColl.hasHitDeath = isCollHit.transform.gameObject.layer == 13;
			}
			
			return isColl;
		}
		
		public FollowUpCollsionData CheckFollowupCollision(Vector2 direction)
		{
			bool _hasHit = false;

			FollowUpCollsionData _data = new FollowUpCollsionData();
			_data.collision = false;
			_data.collision_norm = Vector2.zero;
			_data.collision_pos = Vector2.zero;

			// Uses the avatar's own CircleCollider2D; rays reach 2.5 radii, so radius 2 gives 5
			// units.
			Vector2 _center = _avatar_trans.position;
			CircleCollider2D _col = _avatar_trans.collider2D as CircleCollider2D;

			// Casts straight back first, then at 135 and 225 degrees from direction. Only a first
			// hit tagged MovingTerrain counts, so other masked terrain in front of it hides it and
			// the search moves on.
			RaycastHit2D _hit = Physics2D.Raycast(_center, Quaternion.AngleAxis(180, Vector3.forward) * direction, _col.radius * 2.5f, _lay_terrain);
			
			if(_hit.collider != null)
			{
				if(_hit.collider.tag == "MovingTerrain")
				{
					_hasHit = true;
				}
			}

			if(!_hasHit)
			{ 
				_hit = Physics2D.Raycast(_center, Quaternion.AngleAxis(135, Vector3.forward) * direction, _col.radius * 2.5f, _lay_terrain);
			
				if(_hit.collider != null)
				{
					if(_hit.collider.tag == "MovingTerrain")
					{
						_hasHit = true;
					}
				}
			}

			if(!_hasHit)
			{ 
				_hit = Physics2D.Raycast(_center, Quaternion.AngleAxis(225, Vector3.forward) * direction, _col.radius * 2.5f, _lay_terrain);
			
				if(_hit.collider != null)
				{
					if(_hit.collider.tag == "MovingTerrain")
					{
						_hasHit = true;
					}
				}
			}

			// _hit still holds the accepted ray, since casting stops after the first match.
			if(_hasHit)
			{
				_data.collision = true;
				_data.collision_norm = _hit.normal;
				_data.collision_pos = _hit.point;
			}

			return _data;
		}
	}
}

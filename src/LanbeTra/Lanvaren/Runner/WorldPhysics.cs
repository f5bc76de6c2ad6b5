/*
 * Finds which surface the avatar should be pulled toward each time GetSurfaceGravityData is
 * called. It casts two short wall rays from a center test point and eight long rays from the
 * avatar toward child test points, keeps the hit with the smallest weighted squared distance, and
 * returns flags, normal, gravity direction, angle and distances in a GravityData. Rays toward the
 * upper directions can flip gravity only while the avatar falls slowly, and each such flip blocks
 * further flips for GRAV_FLIP_BLOCK seconds through a coroutine. ShiftToTerrainLayer picks the
 * layers the rays test, and SlideDownTestCenter lowers the wall test point while sliding. Start
 * must run first, since it stores the avatar transform.
 */
using UnityEngine;
using System.Collections;

namespace LanbeTra.Lanvaren.Runner{
    
    /// <summary>
    /// World physics. Uses Ray to test in different directions. Depending on results sets gravity or (correct) the vertical movement.
    /// </summary>
	public class WorldPhysics : WorldPhysicsPattern {
        /// <summary>
        /// Distances between firewall/ground distance and end point of the test rays
        /// </summary>
        private const float WALL_COLLISION_DIST = 1.5f;
		private const float CEIL_COLLISION_DIST = 3f;
		/// <summary>
		/// Squared limits are compared with the sqrMagnitude of hit offsets, avoiding square roots.
		/// </summary>
		private const float WALL_COLLISION_DIST_SQR = WALL_COLLISION_DIST * WALL_COLLISION_DIST;
		private const float CEIL_COLLISION_DIST_SQR = CEIL_COLLISION_DIST * CEIL_COLLISION_DIST;
		private const float SLIDE_CEIL_DIST = 3f;
        private const float SLIDE_CEIL_DIST_SQR = SLIDE_CEIL_DIST*SLIDE_CEIL_DIST;
        private const bool  CEILING_BOUNCE = true;
		
		/// <summary>
		/// Determines how fast gravity is allowed to be flipped after changing the heading direction of the avatar. Seems to be fast enough now.
		/// </summary>
		private const float GRAV_FLIP_BLOCK = 1.5f;
		/// <summary>
		/// A hit counts as landed when its distance lies within LANDED_BUFFER of LANDED_DIST, i.e.
		/// strictly between 0.25 and 2.25 units.
		/// </summary>
		private const float LANDED_DIST = 1.25f;
		private const float LANDED_BUFFER = 1f;
		/// <summary>
		/// While running, a downward hit farther than this (squared 9) or no downward hit at all
		/// counts as running off a cliff.
		/// </summary>
		private const float CLIFF_DIST = 3f;
		private const float CLIFF_DIST_SQR = CLIFF_DIST * CLIFF_DIST;

		/// <summary>
		/// Stores data on what the character will step on next.
		/// </summary>
		public struct GravityData{
			public bool hasFoundSurface;
			public bool hasLanded;
			public bool hasFlippedGravity;
			public bool hasHitFrontWall;
			public bool hasHitBackWall;
			public bool hasHitCeiling;
			public bool hasCliffedOff;
			public bool hasSlideCeiling;
			public Vector2 gravity_dir;
			public Vector2 surface_norm;
			public float surface_dist;
			/// <summary>
			/// Surface distance minus LANDED_DIST; negative when the surface is closer than that.
			/// </summary>
			public float landing_dist;
			/// <summary>
			/// Degrees derived from the surface normal; 0 for a normal pointing straight up.
			/// </summary>
			public float heading_angle;
		}

		/// <summary>
		/// Direction in which the avatar is supposed to be pulled.
		/// </summary>
		private enum GravityDown{
			None,
			/// <summary>
			/// Each value matches the test point of the same angle; G000, G045 and G315 count as
			/// flipped gravity.
			/// </summary>
			G000,
			G045,
			G090,
			G135,
			G180,
			G225,
			G270,
			G315
		}
		
		/// <summary>
		/// Possible terrain layers to test against. reminder: A is A, B is B, AB is AB
		/// </summary>
		public enum Terrain{
			A,
			B,
			AB
		}

		/// <summary>
		/// 5&lt;&lt;20 sets bits 20 and 22, 6&lt;&lt;20 bits 21 and 22, and 7&lt;&lt;20 bits 20 to
		/// 22, so every mask includes layer 22 and AB covers both others.
		/// </summary>
		private LayerMask lay_terrain_A = 5<<20;
		private LayerMask lay_terrain_B = 6<<20;
		private LayerMask lay_terrain_AB = 7<<20;

        /// <summary>
        /// The test points. They are used to cast a ray around the avatar to check for collision. GameObjects are placed as children to the avatar.
        /// </summary>
		public Transform 
			wallTestPointCenter_trans,
			wallTestPoint090_trans,
			wallTestPoint270_trans,
			testPoint000_trans,
			testPoint045_trans,
			testPoint090_trans,
			testPoint135_trans,
			testPoint180_trans,
			testPoint225_trans,
			testPoint270_trans,
			testPoint315_trans;

        //test point priority control
        public float PREFER_000 = 0.4f;
        /// <summary>
        /// Each weight multiplies that ray's squared hit distance before it is compared with the
        /// best distance so far, so a smaller weight lets that direction win more easily; the
        /// downward ray has no weight.
        /// </summary>
        public float PREFER_045 = 0.5f;
		public float PREFER_315 = 0.5f;
		public float PREFER_090 = 0.8f;
		public float PREFER_270 = 0.8f;
		public float PREFER_135 = 1.0f;
		public float PREFER_225 = 1.0f;

        /// <summary>
        /// Gravity flip threshold. If avatar is too fast, it won't be able to flip gravity.
        /// </summary>
		public float GRAV_FLIP_THRESH = 4.0f;

		/// <summary>
		/// Length of the ray cast.
		/// </summary>
		public float CAST_LENGTH = 50f;
		
		//these fields are receptacles for the components that need to be attached to the consistent game objects (avatar and/or camera)
		private Transform _avatar_trans;

		/// <summary>
		/// Possible layers. Pretty much defines what terrain is being tested.
		/// </summary>
		private LayerMask _gravity_layers;
		private Terrain _terrain_current;
		private bool _gravity_isFlippable;
		private bool _blockGravityFlip;
		/// <summary>
		/// True while sliding; set by SlideDownTestCenter, where it also keeps the test point from
		/// being moved twice.
		/// </summary>
		private bool _checkSlideCeiling;

		
		public override void Awake(){
			base.Awake();
            Init();
        }
		
		public override void Start(){
			
			//collect all known objects
			PropertyCenter _propertyControl = PropertyCenterPattern.Instance as PropertyCenter;
			// Without a PropertyCenter the inherited acceleration_gravity keeps its current value.
			if(null != _propertyControl){
				acceleration_gravity = _propertyControl.gravityAcceleration;
			}
			
			CharacterControl _characterControl = CharacterControlPattern.Instance as CharacterControl;
			// All gravity rays start from this transform, so GetSurfaceGravityData needs Start to
			// have run.
			_avatar_trans = _characterControl.AvatarTrans;
		}

		protected override void Init(){
			_gravity_layers = lay_terrain_AB;
			_terrain_current = Terrain.AB;
			_gravity_isFlippable = false;
			_blockGravityFlip = false;
			_checkSlideCeiling = false;
		}
		
		/// <summary>
		/// Moves the test point down / up (based on getting in or out of slide)
		/// </summary>
		/// <param name="doSlide">If set to <c>true</c> do slide.</param>
		public void SlideDownTestCenter(bool doSlide){
			// Example: two slide calls in a row lower the point by 1 unit, not 2; the second only
			// sets the flag again.
			if(doSlide && !_checkSlideCeiling){
				wallTestPointCenter_trans.Translate(Vector3.down * 1.0f, Space.Self);
			}else if(!doSlide && _checkSlideCeiling){
				wallTestPointCenter_trans.Translate(Vector3.up * 1.0f, Space.Self);
			}
			_checkSlideCeiling = doSlide;
		}

		public GravityData GetSurfaceGravityData(
				bool gravityIsFixedDown,
				float avatarFallSpeed, 
				float avatarHeadingDirection, 
				CharacterControl.AvatarVState avatarVState
			){

			// With GRAV_FLIP_THRESH 4, a fall speed of -2 allows a flip, while -5, zero or any
			// positive value does not.
			if(!_blockGravityFlip && avatarFallSpeed > -GRAV_FLIP_THRESH && avatarFallSpeed < 0){
				_gravity_isFlippable = true;
			}else{
				_gravity_isFlippable = false;
			}

			// A new struct starts with every flag false and every number and vector zero, so
			// fields not set below keep those values.
			GravityData gravityData = new GravityData();
			gravityData.hasHitCeiling = false;
			gravityData.hasHitFrontWall = false;
			gravityData.hasHitBackWall = false;
			gravityData.hasCliffedOff = false;
			gravityData.hasSlideCeiling = false;
			gravityData.hasLanded = false;
			
			
			Vector2 posAvatar = _avatar_trans.position;
			Vector2 posWallTestPointCenter = wallTestPointCenter_trans.position;
			GravityDown _gravity_is = WorldPhysics.GravityDown.None;
			// Holds the unweighted squared distance of the current best hit; 10000 only means no
			// candidate yet.
			float distShortest = 10000;
			
			if(avatarHeadingDirection > 0){
				// Wall rays start at the center test point and reach only WALL_COLLISION_DIST, so
				// they catch walls directly ahead or behind; a heading of exactly zero tests
				// neither.
				Vector2 dir = (wallTestPoint090_trans.position - wallTestPointCenter_trans.position);
                RaycastHit2D hit = Physics2D.Raycast(posWallTestPointCenter, dir, WALL_COLLISION_DIST, _gravity_layers);
                if(null != hit.collider){
					gravityData.hasHitFrontWall = true;
				}
			}else if(avatarHeadingDirection < 0){
				Vector2 dir = (wallTestPoint270_trans.position - wallTestPointCenter_trans.position);
                RaycastHit2D hit = Physics2D.Raycast(posWallTestPointCenter, dir, WALL_COLLISION_DIST, _gravity_layers);
                if(null != hit.collider){
					gravityData.hasHitBackWall = true;
				}
			}
			
			
			//testpoints start always at the avatar position
			Vector2 dirTest180 = (testPoint180_trans.position - _avatar_trans.position);
			RaycastHit2D surface180 = Physics2D.Raycast(posAvatar, dirTest180, CAST_LENGTH, _gravity_layers);
			float distTest180 = 10000;
			//cliffed off?
			if(null != surface180.collider){
				distTest180 = (surface180.point - posAvatar).sqrMagnitude;
				if(avatarVState == CharacterControl.AvatarVState.Run && distTest180 > CLIFF_DIST_SQR){
					gravityData.hasCliffedOff = true;
				}
				// The cliff check above runs before this layer check, so a layer 22 hit still
				// counts for cliffs (and, for the upper rays, ceilings) but is never chosen as the
				// gravity surface.
				if(surface180.collider.gameObject.layer != 22){
					distShortest = distTest180;
					// The downward hit is the first, unweighted candidate; surface180 then holds
					// whichever hit wins.
					_gravity_is = WorldPhysics.GravityDown.G180;
				}
			}else if(avatarVState == CharacterControl.AvatarVState.Run){
				gravityData.hasCliffedOff = true;
			}
			
			Vector2 dirTest225 = (testPoint225_trans.position - _avatar_trans.position);
			RaycastHit2D surface225 = Physics2D.Raycast(posAvatar, dirTest225, CAST_LENGTH, _gravity_layers);
			float distTest225 = 10000;
			if(null != surface225.collider){
				distTest225 = (surface225.point - posAvatar).sqrMagnitude;
				// Other rays compete only when gravity is not fixed down and no cliff was found;
				// e.g. a downward hit at squared 4 loses to a 090 hit at squared 4.5, since 0.8 ×
				// 4.5 = 3.6 is below 4.
				if(!gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_225 * distTest225 < distShortest && surface225.collider.gameObject.layer != 22){
					surface180 = surface225;
					// The raw distance is stored, so the next ray's weighted distance is compared
					// against this unweighted value.
					distShortest = distTest225;
					_gravity_is = WorldPhysics.GravityDown.G225;
				}
			}
			
			Vector2 dirTest135 = (testPoint135_trans.position - _avatar_trans.position);
			RaycastHit2D surface135 = Physics2D.Raycast(posAvatar, dirTest135, CAST_LENGTH, _gravity_layers);
			float distTest135 = 10000;
			if(null != surface135.collider){
				distTest135 = (surface135.point - posAvatar).sqrMagnitude;
				if(!gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_135 * distTest135 < distShortest && surface135.collider.gameObject.layer != 22){
					surface180 = surface135;
					distShortest = distTest135;
					_gravity_is = WorldPhysics.GravityDown.G135;
				}
			}
			
			Vector2 dirTest090 = (testPoint090_trans.position - _avatar_trans.position);
			RaycastHit2D surface090 = Physics2D.Raycast(posAvatar, dirTest090, CAST_LENGTH, _gravity_layers);
			float distTest090 = 10000;
			if(null != surface090.collider){
				distTest090 = (surface090.point - posAvatar).sqrMagnitude;
				if(!gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_090 * distTest090 < distShortest && surface090.collider.gameObject.layer != 22){
					surface180 = surface090;
					distShortest = distTest090;
					_gravity_is = WorldPhysics.GravityDown.G090;
				}
			}
			
			Vector2 dirTest270 = (testPoint270_trans.position - _avatar_trans.position);
			RaycastHit2D surface270 = Physics2D.Raycast(posAvatar, dirTest270, CAST_LENGTH, _gravity_layers);
			float distTest270 = 10000;
			if(null != surface270.collider){
				distTest270 = (surface270.point - posAvatar).sqrMagnitude;
				if(!gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_270 * distTest270 < distShortest && surface270.collider.gameObject.layer != 22){
					surface180 = surface270;
					distShortest = distTest270;
					_gravity_is = WorldPhysics.GravityDown.G270;
				}
			}
			
			Vector2 dirTest000 = (testPoint000_trans.position - _avatar_trans.position);
			RaycastHit2D surface000 = Physics2D.Raycast(posAvatar, dirTest000, CAST_LENGTH, _gravity_layers );
			float distTest000 = 10000;
			if(null != surface000.collider){
				distTest000 = (surface000.point - posAvatar).sqrMagnitude;
				// While sliding, a close hit above sets hasSlideCeiling instead of hasHitCeiling,
				// since both limits are 3 units.
				if(_checkSlideCeiling && distTest000 < SLIDE_CEIL_DIST_SQR){
					gravityData.hasSlideCeiling = true;
				}else if(distTest000 < CEIL_COLLISION_DIST_SQR){
					gravityData.hasHitCeiling = true;
				}
				// An upward flip needs a slow fall with no block, no ceiling hit so far, gravity
				// not fixed down and no cliff.
				if(_gravity_isFlippable && !gravityData.hasHitCeiling && !gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_000 * distTest000 < distShortest && surface000.collider.gameObject.layer != 22){
                    StartCoroutine(BlockGravityFlip());
                    surface180 = surface000;
					distShortest = distTest000;
					_gravity_is = WorldPhysics.GravityDown.G000;
				}
			}
			
			Vector2 dirTest045 = (testPoint045_trans.position - _avatar_trans.position);
			RaycastHit2D surface045 = Physics2D.Raycast(posAvatar, dirTest045, CAST_LENGTH, _gravity_layers );
			float distTest045 = 10000;
			if(null != surface045.collider){
				distTest045 = (surface045.point - posAvatar).sqrMagnitude;
				// The diagonal upper rays also mark a ceiling within 3 units, and that flag keeps
				// them and any later upper ray from being chosen.
				if(distTest045 < CEIL_COLLISION_DIST_SQR){
					gravityData.hasHitCeiling = true;
				}
				if(_gravity_isFlippable && !gravityData.hasHitCeiling && !gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_045 * distTest045 < distShortest  && surface045.collider.gameObject.layer != 22){
                    StartCoroutine(BlockGravityFlip());
                    surface180 = surface045;
					distShortest = distTest045;
					_gravity_is = WorldPhysics.GravityDown.G045;
				}
			}

			Vector2 dirTest315 = (testPoint315_trans.position - _avatar_trans.position);
			RaycastHit2D surface315 = Physics2D.Raycast(posAvatar, dirTest315, CAST_LENGTH, _gravity_layers );
			float distTest315 = 1000;
			if(null != surface315.collider){
				distTest315 = (surface315.point - posAvatar).sqrMagnitude;
				if(distTest315 < CEIL_COLLISION_DIST_SQR){
					gravityData.hasHitCeiling = true;
				}
				if(_gravity_isFlippable && !gravityData.hasHitCeiling && !gravityIsFixedDown && !gravityData.hasCliffedOff && PREFER_315 * distTest315 < distShortest  && surface315.collider.gameObject.layer != 22){
                    StartCoroutine(BlockGravityFlip());
                    surface180 = surface315;
					distShortest = distTest315;
					_gravity_is = WorldPhysics.GravityDown.G315;
				}
			}
			
			if(_gravity_is != GravityDown.None){
				// Only the three upward directions report a flipped gravity.
				if(_gravity_is == GravityDown.G000 || _gravity_is == GravityDown.G045 || _gravity_is == GravityDown.G315){ 
					gravityData.hasFlippedGravity = true; 
				}else{ 
					gravityData.hasFlippedGravity = false; 
				}
				gravityData.hasFoundSurface = true;
				gravityData.surface_norm = surface180.normal;
				// Gravity points into the chosen surface, opposite its normal.
				gravityData.gravity_dir = -gravityData.surface_norm;
				
				float ang = Mathf.Atan2(gravityData.surface_norm.y, gravityData.surface_norm.x);
				// Maps the normal's angle to degrees in (0, 360] and subtracts 90; e.g. normal (0,
				// 1) gives 0, (1, 0) gives 270 and (0, -1) gives 180.
				gravityData.heading_angle = ( ang > 0 ? ang : (2 * Mathf.PI) + ang ) * 360 / (2 * Mathf.PI) - 90;
				
				float surface_dist = (surface180.point-posAvatar).magnitude;
				gravityData.surface_dist = surface_dist;
				gravityData.landing_dist = surface_dist - LANDED_DIST;
				
				// Example: a hit 1.75 away gives landing_dist 0.5 and counts as landed; one 2.5
				// away gives 1.25 and does not.
				if(Mathf.Abs(gravityData.landing_dist) < LANDED_BUFFER){
					gravityData.hasLanded = true;
				}
			}else{
				// With no usable hit the normal, direction, angle and distances stay at zero.
				gravityData.hasFoundSurface = false;
			}
			return gravityData;
		}
		
		/// <summary>
		/// Takes effect on the next GetSurfaceGravityData call, since every ray there reads
		/// _gravity_layers.
		/// </summary>
		public void ShiftToTerrainLayer(Terrain terrain){
			switch(terrain){
			case Terrain.A:
				_gravity_layers = lay_terrain_A;
				_terrain_current = Terrain.A;
				break;
			case Terrain.B:
				_gravity_layers = lay_terrain_B;
				_terrain_current = Terrain.B;
				break;
			case Terrain.AB:
				_gravity_layers = lay_terrain_AB;
				_terrain_current = Terrain.AB;
				break;
			}
		}
		
		public Terrain GetCurrentTerrainLayer(){
			return _terrain_current;
		}
		
		private IEnumerator BlockGravityFlip(){
			_blockGravityFlip = true;
			// WaitForSeconds runs on scaled time, so the block lasts longer when the game's time
			// scale is lowered.
			yield return new WaitForSeconds(GRAV_FLIP_BLOCK);
			_blockGravityFlip = false;
		}
	}

}

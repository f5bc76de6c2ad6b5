using UnityEngine;

namespace LanbeTra.Lanvaren.Jumper
{	
	/// <summary>
	/// Property center. Central class to manage property settings
	/// </summary>
	public class PropertyCenter : PropertyCenterPattern
	{

		public bool 		debug;											//Debug flag

		public float 		cameraChaseSpeed = 0.2f;						//Camera chase rotation speed factor
		public float 		cameraChaseSpeedInsideCannon = 0.2f;
		public float 		cameraZoomSpeed = 10f;							//Camera Zoom speed factor (going far)
		public float 		cameraZoomSpeedInsideCannon = 10f;
		public float 		cameraZoomBackSpeed = 10f;						//Camera Zoom return speed factor (going back)
		/// <summary>
		/// Keep cameraDistanceMin at or below cameraDistanceMax so the two values bound a range,
		/// here 85 to 140.
		/// </summary>
		public float		cameraDistanceMin = 85f;
		public float		cameraDistanceMax = 140f;
		public float		minVelocityRelation = 10;			//velocity relation to max velocity for min. camera distance
		public float		maxVelocityRelation = 10;			//velocity relation to max velocity for max. camera distance

		public float 		jumpDuration;									//Turning duration in seconds	
		public float 		inputTouchRadius = 3;							//Input screen touch radius in pixel

		public bool 		useAvatarAsStart;
		public float 		collisionRadius = 2.7f;							//Collision detection radius of player

		/// <summary>
		/// Counted in frames rather than seconds, so the real delay changes with frame rate: 5
		/// frames is about 0.08 s at 60 fps.
		/// </summary>
		public int 			framesBeforeHitSomething = 5;					//Frames before character hits a wall (and will start cowering)
		/// <summary>
		/// The sticky threshold is separate from framesBeforeHitSomething and defaults to six times
		/// as many frames.
		/// </summary>
		public int 			framesBeforeHitSthSticky = 30;
		public float		cowerHeightShift = 2.7f;						//heightshift during corduring

		public float		jumpThreshold = 1;								
		public float		bounceMultiplier = 1;
		public float		jumpMultiplier = 1;								//Jump speed "correction". If to slow or to fast, change this value
		/// <summary>
		/// Keep minJumpSpeed at or below maxJumpSpeed so the pair bounds a range, here 1 to 60.
		/// </summary>
		public float		minJumpSpeed = 1;
		public float		maxJumpSpeed = 60;

		/// <summary>
		/// Keep minWidth at or below maxWidth, here 0.2 to 1.8.
		/// </summary>
		public float		minWidth = 0.2f;
		public float		maxWidth = 1.8f;

		public float		inputToJumpDelay = 0.05f;
		public float		axisInputSpeed = 30;
		
		public bool 		showArrow;										//Show input arrow
		public bool			showMaterial;									//Show Texture on arrow
		public Material		forceTexture;
		public Material		predictionTexture;
		public Material		predictionEndTexture;
		public Material		predictionDeathTexture;
	
		public bool 		showPrediction;
		public int			invisiblePredictions;							//Show (?-i) after a jump
		public int			predictionLength = 1;							//prediction length for upcoming jumps
		public float 		predictionPointsInterval = 1;					//distance between two points on the prediction line
		public float 		predictionPointsRadius = 1;
		public float 		predictionEndPointRadius = 1;
		/// <summary>
		/// A time budget in seconds for computing one prediction line, alongside the frame cap in
		/// maxFramesWithoutCollision.
		/// </summary>
		public float 		predictionPointsTimeLimit = 0.1f;				//Time to calculate a predictionline
		public int			maxFramesWithoutCollision = 1000;
		
		public float 		characterMaxFallSpeed = 10f;					//Maximum fall speed ()in free fall
		public float 		gravityMultiplier = 1f;							//Gravity acceleration multiplier
		/// <summary>
		/// groundAngle and wallAngle are separate thresholds; keep groundAngle below wallAngle so
		/// the two ranges stay ordered.
		/// </summary>
		public float 		groundAngle = 10;								//If surface normal is bigger on z value
		public float		wallAngle = 100;
		public float 		fallRotationMultiplier = 1;						
		public float 		fallRotationSpeed = 1;
		public float        timeBeforeRespawn = 1.5f;
		
	}
}

using UnityEngine;

namespace LanbeTra.Lanvaren.Runner
{
	/// <summary>
	/// Camera game control. If the design of the game isn't well defined, use this clasee. Containing all variable which where needed in first jam
	/// </summary>
	public class CameraGameControl : CameraGameControlPattern
	{
		public Transform 				cameraFocus_FU_trans;			//Camera Focus Transform (state forward up)
		public Transform 				cameraFocus_BU_trans;			//Camera Focus Transform (state backward up)
		public Transform 				cameraFocus_FD_trans;			//Camera Focus Transform (state forward down)
		public Transform 				cameraFocus_BD_trans;			//Camera Focus Transform (state backward down)
		
		private Transform 				_camera_trans;
		private Transform 				_avatar_trans;
		private CharacterControl 		_character_ctrl;
		
		private float 					_camChase_speed;				//Camera chase speed factor
		private float 					_camRot_speed;					//Camera chase rotation speed factor
		private bool 					_camera_IsRotating;				//if camera rotate with avatar
		
		private float ZOOM_MIN = 14f;
		private float ZOOM_MAX = 40f;
		private float ZOOM_SPEED = 5f;
		
		public CameraGameControl(){}
		
		public override void Awake()
		{
			base.Awake();
			_camera_trans = this.transform;
			Init();
		}
		
		public override void Start()
		{
			//init reference variables
			PropertyCenter prop = PropertyCenterPattern.Instance as PropertyCenter;
			if(null != prop){
				_camChase_speed = prop.cameraChaseSpeed;
				_camRot_speed = prop.cameraRotationSpeed;
				_camera_IsRotating = prop.camaraIsRotating;
			} else {
				Debug.Log("PropertyCenter Instance not found!");
			}
			
			_character_ctrl = CharacterControlPattern.Instance as CharacterControl;
			if(null == _character_ctrl){
				Debug.Log("CharacterControl Instance not found!");
			}
			
			_avatar_trans = (null != _character_ctrl) ? _character_ctrl.AvatarTrans : null;
			if(null == _avatar_trans){
				Debug.Log("Avatar Transform not found!");
			}
		}
		
		/// <summary>
		/// Init property variables
		/// </summary>
		protected override void Init()
		{ /*Empty function defined in super*/ }
		
		/// <summary>
		/// Updates the camera. If there a big changes, it is better to put all settings to the "arcorun camera" class and use an enum or other way for switching and not to copy the class
		/// </summary>
		/// <param name="input_data">Input Data</param>
		public override void UpdateCamera(InputContainer input_data)
		{
		
			// In orthographic mode the camera only zooms out toward ZOOM_MAX and does not follow
			// the avatar.
			if(this.camera.isOrthoGraphic){
				//wenn stopped, zoome aus
				float new_size = this.camera.orthographicSize + ZOOM_SPEED * Time.deltaTime * (ZOOM_MAX - this.camera.orthographicSize);
				//dont go further than ZOOM max
				if(new_size >= ZOOM_MAX){
					new_size = ZOOM_MAX;
				}
				
				this.camera.orthographicSize = new_size;
			}
			//ist camera in perspektive
			else {
				//init mitgehenden focus
				Vector2 camera_pos = new Vector2(_camera_trans.position.x, _camera_trans.position.y);
				Vector2 go_focus_pos = camera_pos;
				
				//wähle entsprechenden "Look at" Campoint anhand der boolschen, state werten
				
				Transform go_focus;
				CharacterControl.AvatarHState 		new_state_H = _character_ctrl.GetAvatarHState();
				CharacterControl.AvatarVState 		new_state_V = _character_ctrl.GetAvatarVState();
				
				// Any vertical state other than JumpOff (rising) uses a down focus, and any horizontal state
				// other than Front uses a backward focus.
				if(new_state_V == CharacterControl.AvatarVState.JumpOff){	// Avatar is up
					if(new_state_H == CharacterControl.AvatarHState.Front){
						go_focus = cameraFocus_FU_trans;  // Avatar is up and facing right
					} else {
						go_focus = cameraFocus_BU_trans;  // Avatar is up and facing left
					}
				} else {		// Avatar is down
					if(new_state_H == CharacterControl.AvatarHState.Front){
						go_focus = cameraFocus_FD_trans;   // Avatar is down and facing right
					} else {
						go_focus = cameraFocus_BD_trans;    // Avatar is down and facing left
					}
				}
				
				//lasse um so langsamer in kamera reinlaufen, je naeher sie am player ist. Formel = Entfernung * movespea / (2 *Abstand)
				Vector2 go_focus_position = new Vector2(go_focus.position.x, go_focus.position.y);
				// Only x and y are used, so the depth difference never affects the chase speed.
				float camera_lerpdistance = (go_focus_position - camera_pos).magnitude;
				
				//bewege den mitgehenden focus
				go_focus_pos = Vector2.Lerp(camera_pos, go_focus_position, _camChase_speed * camera_lerpdistance * Time.deltaTime);  		//aktion
				
				// Keeps the camera's z so the side-view depth never changes.
				_camera_trans.position = new Vector3(go_focus_pos.x, go_focus_pos.y, _camera_trans.position.z);				//aktion
				
				
				if(_camera_IsRotating){
					// The rotation blend is not scaled by distance; its factor is simply rotation
					// speed times deltaTime.
					_camera_trans.rotation = Quaternion.Lerp(_camera_trans.rotation, _avatar_trans.rotation, _camRot_speed * Time.deltaTime);
				}
			}
			
		}
		
	}
	
}

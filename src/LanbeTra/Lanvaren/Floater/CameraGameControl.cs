/*
 * Moves the camera to follow the avatar on x and y while keeping its own depth. Awake caches this
 * transform. Start reads camera settings from the PropertyCenter singleton and finds the avatar
 * through the CharacterControl singleton, logging each one it cannot find. UpdateCamera needs
 * Start to have found the avatar.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Floater {
    public class CameraGameControl: CameraGameControlPattern {
        public Transform cameraFocus_RU_trans;
        public Transform cameraFocus_LU_trans;
        public Transform cameraFocus_RD_trans;
        public Transform cameraFocus_LD_trans;

        private Transform _camera_trans;
        private Transform _avatar_trans;
        private CharacterControl _character_ctrl;

        private bool _camera_IsPanning;
        private float _pan_speed;

        private bool _camera_IsZooming;
        private float _zoom_speed;
        private float _cameraDist_min;
        private float _cameraDist_max;
        private float _cameraVelocityRelation;

        private bool _camera_IsRotating;
        private float _rot_speed;

        public override void Awake() {
            base.Awake();
            _camera_trans = this.transform;
            Init();
        }

        public override void Start() {
            PropertyCenter psc = PropertyCenterPattern.Instance as PropertyCenter;
            if(null != psc) {
                _camera_IsRotating = psc.cameraIsRotating;
                _rot_speed = psc.cameraRotationSpeed;
                _camera_IsPanning = psc.cameraIsChasing;
                _pan_speed = psc.cameraChaseSpeed;
                _camera_IsZooming = psc.cameraIsZooming;
                _zoom_speed = psc.cameraZoomSpeed * 100f;
                // Distances are stored negated, so a minimum of 5 becomes -5. Zoom speed is scaled
                // by 100, so 0.5 becomes 50.
                _cameraDist_min = -psc.cameraDistanceMin;
                _cameraDist_max = -psc.cameraDistanceMax;
                _cameraVelocityRelation = psc.cameraCharacterVelocityRelation;
			}else {
				Debug.Log("PropertyCenter Instance not found!");
			}

			_character_ctrl = CharacterControlPattern.Instance as CharacterControl;
			if(null == _character_ctrl) {
				Debug.Log("CharacterControl Instance not found!");
			}

			_avatar_trans = (null != _character_ctrl) ? _character_ctrl.AvatarTrans : null;
			if(null == _avatar_trans) {
				Debug.Log("Avatar Transform not found!");
			}
        }

        protected override void Init() {
		}

        public override void UpdateCamera(InputContainer input_data) {
            // Only z is kept from the camera. If Start found no avatar, _avatar_trans is null and
            // this line throws.
            _camera_trans.position = new Vector3(_avatar_trans.position.x, _avatar_trans.position.y, _camera_trans.position.z);
		}
	}
}

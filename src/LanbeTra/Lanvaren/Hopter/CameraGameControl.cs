/*
 * Moves a camera each frame to follow the avatar found through CharacterControlPattern.Instance,
 * leading it toward one of four focus transforms picked by the signs of the avatar's velocity.
 * Awake caches the camera transform. Start copies pan, zoom and distance settings from the
 * PropertyCenter instance and looks up the character. UpdateCamera is called from outside with the
 * input data and reads the character's velocity, so it needs Start to have run first. An
 * orthographic camera only eases its size up to a fixed maximum, while a perspective camera also
 * moves along z with vertical speed and pans in x and y.
 */
using UnityEngine;
using LanbeTra.Lanvaren.Hopter;

namespace LanbeTra.Lanvaren.Hopter {
    /// <summary>
    /// CameraControl that has access to all Levelobjects. Specific implementation
    /// holds link to avatar and determines Camera behavior according to avatar
    /// state and position
    /// </summary>
    public class CameraGameControl : CameraGameControlPattern {

        /// <summary>
        /// Four focus points, one per quadrant of the avatar's velocity (right or left, up or
        /// down); UpdateCamera pans toward whichever one matches the current signs.
        /// </summary>
        public Transform cameraFocus_RU_trans;
        public Transform cameraFocus_LU_trans;
        public Transform cameraFocus_RD_trans;
        public Transform cameraFocus_LD_trans;

        private Transform _camera_trans;
        private CharacterControl _character_ctrl;
        private float _pan_speed;
        private float _zoom_speed;
        private float _cameraDist_min;
        private float _cameraDist_max;
        private float _cameraVelocityRelation;
        /// <summary>
        /// ZOOM_MAX is the orthographic size the camera eases toward, and ZOOM_SPEED is the easing
        /// rate per second.
        /// </summary>
        const float ZOOM_MIN = 14;
        const float ZOOM_MAX = 40;
        const float ZOOM_SPEED = 5;

        public override void Awake () {
            base.Awake();
            _camera_trans = base.transform;
            Init();
        }

        public override void Start () {
            PropertyCenter props = PropertyCenterPattern.Instance as PropertyCenter;
            if (null != props) {
                _pan_speed = props.cameraChaseSpeed;
                // The z step per second applied in UpdateCamera is 100 times cameraZoomSpeed.
                _zoom_speed = props.cameraZoomSpeed*100.0f;
                // Negated so the distances become negative z positions: a minimum distance of 10
                // becomes z = -10, the bound nearest zero, and the maximum becomes the more
                // negative bound.
                _cameraDist_min = -props.cameraDistanceMin;
                _cameraDist_max = -props.cameraDistanceMax;
                _cameraVelocityRelation = props.cameraCharacterVelocityRelation;
            } else {
                // Without the properties all speeds stay 0, so a perspective camera then neither
                // pans nor moves in z.
                Debug.Log("PropertyCenter Instance not found!");
            }
            this._character_ctrl = CharacterControlPattern.Instance as CharacterControl;
            if (null == this._character_ctrl) {
                Debug.Log("CharacterControl Instance not found!");
            }
        }

        protected override void Init () {

        }

        public override void UpdateCamera (InputContainer input_data) {

            //override for androi's orthographic camera
            if (this.camera.isOrthoGraphic) {
                // Eases toward ZOOM_MAX by a fraction of the remaining gap: with size 14 and a
                // 0.02 s frame, 14 + 5 * 0.02 * 26 = 16.6; the clamp below only catches overshoot
                // from a long frame.
                float _newZoomValue = this.camera.orthographicSize + ZOOM_SPEED * Time.deltaTime * (ZOOM_MAX - this.camera.orthographicSize);
                if (_newZoomValue >= ZOOM_MAX)
                {
                    _newZoomValue = ZOOM_MAX;
                }
                this.camera.orthographicSize = _newZoomValue;
            }
            else {

                float _y_velocity = this._character_ctrl.VelocityY;
                float _x_velocity = this._character_ctrl.VelocityX;

                // The current z is both the start of the zoom step and the value kept when no step
                // is taken.
                float _cameraZDist = this._camera_trans.position.z;
                float _new_cameraZDist = _cameraZDist;

                Vector2 _old_focus_point = new Vector2(this._camera_trans.position.x, this._camera_trans.position.y);
                Vector2 _new_focus_point = _old_focus_point;

                //orthographic or perspective?
                if (this.camera.isOrthoGraphic) {

                    //set zoom
                    float _rel_velo = Mathf.Abs(_x_velocity + _y_velocity) * _cameraVelocityRelation;
                    float _new_rel_distance = 0.0f;

                    //zooms
                    if (this.camera.orthographicSize < _rel_velo) {
                        //zooms Out
                        _new_rel_distance = this.camera.orthographicSize + 0.05f * ZOOM_SPEED * Time.deltaTime * (_rel_velo - this.camera.orthographicSize);
                    } else {
                        //zooms In
                        _new_rel_distance = this.camera.orthographicSize - 0.05f * ZOOM_SPEED * Time.deltaTime * (this.camera.orthographicSize - _rel_velo);
                    }

                    //clamp to min zoom
                    if(_new_rel_distance <= ZOOM_MIN) {
                        _new_rel_distance = ZOOM_MIN;
                    }

                    this.camera.orthographicSize = _new_rel_distance;

                } else {

                    //set zoom
                    float _rel_velo = Mathf.Abs(_y_velocity) * -_cameraVelocityRelation;

                    //check bounds
                    if (_rel_velo > _cameraDist_min) {
                        // The target z grows more negative with vertical speed: speed 20 with
                        // relation 1 gives -20, which is kept between _cameraDist_max and
                        // _cameraDist_min (for example -30 and -10), and anything beyond is
                        // clamped to the bound.
                        _rel_velo = _cameraDist_min;
                    } else if (_rel_velo < _cameraDist_max) {
                        _rel_velo = _cameraDist_max;
                    }

                    //zooms in or out
                    if (_cameraZDist < _rel_velo) {
                        //zooms Out
                        _new_cameraZDist = _cameraZDist + _zoom_speed * Time.deltaTime;
                        // z moves a fixed _zoom_speed per second toward the target and is limited
                        // only by the distance bounds, not by the target value itself.
                        if (_new_cameraZDist > _cameraDist_min) {
                            _new_cameraZDist = _cameraDist_min;    
                        }
                    } else if (_cameraZDist > _rel_velo) {
                        //zooms In
                        _new_cameraZDist = _cameraZDist - _zoom_speed * Time.deltaTime;
                        if (_new_cameraZDist < _cameraDist_max) {
                            _new_cameraZDist = _cameraDist_max;    
                        }
                    } else {
                        // Exactly on target, z is kept.
                        _new_cameraZDist = _cameraZDist;
                    }

                }

                //set chasing indicator according to velocity
                Transform _cameraFocus_trans;
                // Picks the focus by velocity signs; a zero component counts as left or down, so a
                // resting avatar uses the left-down focus.
                if (_y_velocity > 0) {
                    if (_x_velocity > 0) {
                        _cameraFocus_trans = this.cameraFocus_RU_trans;
                    } else {
                        _cameraFocus_trans = this.cameraFocus_LU_trans;
                    }
                } else {
                    if (_x_velocity > 0) {
                        _cameraFocus_trans = this.cameraFocus_RD_trans;
                    } else {
                        _cameraFocus_trans = this.cameraFocus_LD_trans;
                    }
                }

                //virtually position camera on indicated point
                Vector2 _new_point = new Vector2(_cameraFocus_trans.position.x,_cameraFocus_trans.position.y);
                // The distance from the current camera x,y to the chosen focus drives both the
                // dead zone and the pan rate.
                Vector2 _dist_view = (_new_point - _old_focus_point);
                float _dist_mag = _dist_view.magnitude;

                // Within one unit the camera holds still. Beyond that, the Lerp factor grows with
                // distance: with _pan_speed 0.5, distance 4 and a 0.02 s frame, t = 0.04 and the
                // camera moves 0.16 units. Mathf.Lerp clamps t at 1, so the camera never passes
                // the focus point.
                if (Mathf.Abs(_dist_mag) > 1.0f) {
                    //chase this very point
                    _new_focus_point = Vector2.Lerp(_old_focus_point,_new_point,_pan_speed*_dist_mag*Time.deltaTime);
                }

                //top it off
                Vector3 _new_camera_position = new Vector3
                (
                    _new_focus_point.x,
                    _new_focus_point.y,
                    _new_cameraZDist
                 );
                // Writes x, y and z together; z is still the current value whenever the zoom step
                // did not run.
                _camera_trans.position = _new_camera_position;
            }
        }
    }
}

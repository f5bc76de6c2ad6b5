/*
 * Records a runner avatar's path by spawning marker objects at the avatar's position and storing
 * each marker's position, scale and type in the inherited _pathPoints list. Start resolves the
 * avatar transform through the CharacterControlPattern singleton. UpdatePath is then called with
 * per-call input flags and drops at most one marker per call. The markers are timed against
 * _lastPoint_time. SetFilePath builds the data file name from the shared base path and
 * pathFileNumber.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.Runner
{
    public class PathAnalyser : PathAnalyserPattern
    {
        public PathAnalyser() : base(){}

        public override void Start()
        {
            // The "as" cast yields null both when no instance exists and when the instance is not
            // a PropertyCenter, so either case logs the same message.
            PropertyCenter properties = PropertyCenterPattern.Instance as PropertyCenter;
            if(null == properties)
            {
                Debug.Log("PropertyCenter Instance not found!");
            }

            CharacterControl Character = CharacterControlPattern.Instance as CharacterControl;
            if(null == Character)
            {
                Debug.Log("CharacterControl Instance not found!");
            }
            // _avatar_trans stays null when the character is missing, and UpdatePath reads its
            // position, so Start has to have found it first.
            _avatar_trans = (null != Character) ? Character.AvatarTrans : null;
            if(null == _avatar_trans)
            {
                Debug.Log("Avatar Transform not found!");
            }
        }
        protected override void SetFilePath()
        {
            // For example, with pathFileNumber 3 the name ends in "RunnerPathData3.sorg", appended
            // to whatever GetPathGeneric returns.
            _filePath = GetPathGeneric() + "RunnerPathData" + pathFileNumber + ".sorg";
            Debug.Log(_filePath);
        }

        public override void UpdatePath(PathData path_data)
        {
            // A point is dropped when the interval has elapsed or any input flag is set. With an
            // interval of 0.5 and the last point at 10.0, a call at 10.3 with no input adds
            // nothing, but an input flag at 10.3 adds one at once.
            if(((Time.time - _lastPoint_time) > pathPointIntervalTime) || path_data.inputRight || path_data.inputLeft || path_data.inputThird)
            {
                // The branches give priority third, then right, then left, then standard, so
                // simultaneous flags still produce a single point of the highest type.
                if(path_data.inputThird)
                {
                    Transform point = Instantiate(pathPointInputThirdPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
                    // In blind analysis the marker is hidden, but it is still created and
                    // recorded.
                    if(blindAnalysis){point.gameObject.renderer.enabled = false;}
                    // Marker size encodes the type: 0.5 for third, 0.3 for right and left, 0.2 for
                    // standard. Storing the scale lets that size be rebuilt from the data.
                    point.localScale = new Vector3(0.5f,0.5f,0.5f);
                    // Setting the parent keeps the marker's world position, so the position read
                    // below is still the avatar's world position.
                    point.parent = transform;
                    // If the list is null the marker is still spawned in the scene but not
                    // recorded.
                    if(null != _pathPoints)
                    {
                        PathPoint newPoint = new PathPoint();
                        newPoint.x_pos = point.position.x;
                        newPoint.y_pos = point.position.y;
                        newPoint.z_pos = point.position.z;
                        newPoint.x_scale = point.localScale.x;
                        newPoint.y_scale = point.localScale.y;
                        newPoint.z_scale = point.localScale.z;
                        newPoint.type = PathPointType.InputThird;

                        _pathPoints.Add(newPoint);
                    }
                }
                else if(path_data.inputRight)
                {
                    Transform point = Instantiate(pathPointInputRightPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
                    if(blindAnalysis){point.gameObject.renderer.enabled = false;}
                    point.localScale = new Vector3(0.3f,0.3f,0.3f);
                    point.parent = transform;
                    if(null != _pathPoints)
                    {
                        PathPoint newPoint = new PathPoint();
                        newPoint.x_pos = point.position.x;
                        newPoint.y_pos = point.position.y;
                        newPoint.z_pos = point.position.z;
                        newPoint.x_scale = point.localScale.x;
                        newPoint.y_scale = point.localScale.y;
                        newPoint.z_scale = point.localScale.z;
                        newPoint.type = PathPointType.InputRight;

                        _pathPoints.Add(newPoint);
                    }
                }
                else if(path_data.inputLeft)
                {
                    Transform point = Instantiate(pathPointInputLeftPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
                    if(blindAnalysis){point.gameObject.renderer.enabled = false;}
                    point.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    point.parent = transform;
                    if(null != _pathPoints)
                    {
                        PathPoint newPoint = new PathPoint();
                        newPoint.x_pos = point.position.x;
                        newPoint.y_pos = point.position.y;
                        newPoint.z_pos = point.position.z;
                        newPoint.x_scale = point.localScale.x;
                        newPoint.y_scale = point.localScale.y;
                        newPoint.z_scale = point.localScale.z;
                        newPoint.type = PathPointType.InputLeft;

                        _pathPoints.Add(newPoint);
                    }
                }
                else
                {
                    Transform point = Instantiate(pathPointStandardPrefab, _avatar_trans.position, _avatar_trans.localRotation) as Transform;
                    if(blindAnalysis){point.gameObject.renderer.enabled = false;}
                    point.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                    point.parent = transform;
                    if(null != _pathPoints)
                    {
                        PathPoint newPoint = new PathPoint();
                        newPoint.x_pos = point.position.x;
                        newPoint.y_pos = point.position.y;
                        newPoint.z_pos = point.position.z;
                        newPoint.x_scale = point.localScale.x;
                        newPoint.y_scale = point.localScale.y;
                        newPoint.z_scale = point.localScale.z;
                        newPoint.type = PathPointType.Standard;

                        _pathPoints.Add(newPoint);
                    }
                }
                // The timer resets after every point, input-triggered ones included. The next
                // standard point therefore waits a full interval from the latest point of any
                // type.
                _lastPoint_time = Time.time;
            }
        }
    }
}

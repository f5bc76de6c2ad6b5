/*
 * Draws the aiming feedback for a jump: a stretched quad arrow between the two swipe points and a
 * chain of small quad markers for a predicted flight path. Start reads every setting once from the
 * PropertyCenter. It builds the arrow object and, when prediction is enabled, a fixed pool of
 * hidden marker objects parented under this component. UpdateForceVisualization is called with
 * each InputContainer; it rebuilds the arrow mesh and hands the marker pool to
 * BehaviourPrediction.GetPredictedPositions coroutines. UpdatePredictionCurve then restyles
 * whichever active marker comes last as the end or death marker.
 */
using UnityEngine;
using LanbeTra.Lanvaren.UI;

/**
 * Klasse wird für die Anzeige der Sprungekraft angehängt. 
 * 
 * @file	ForceVisualization.cs
 * @date	Created on 13.12.2013
 */
namespace LanbeTra.Lanvaren.Jumper {
	public class ForceVisualization : MonoBehaviour {
		/// <summary>
		/// Set in Awake and never cleared; with several instances, the one that woke last is
		/// returned.
		/// </summary>
		private static ForceVisualization _instance = null;
		public static ForceVisualization Instance {
			get { return _instance; }
		}
		
		public bool debug;
		
		private Vector2 _lastSwipe = Vector2.zero;

		private bool _showMaterial;
		private bool _showArrow;
		private Material _forceTexture;
		private float _minWidth;
		private float _maxWidth;
		/// <summary>
		/// Swipe lengths that bound the arrow width, taken from the jump speed limits so the arrow
		/// narrows as the jump gets stronger.
		/// </summary>
		private float _minLength;
		private float _maxLength;
		private bool _showPrediction;
		private Material _predictionTexture;
		private Material _predictionEndTexture;
		private Material _predictionDeathTexture;
		private float _predictionPointsRadius;
		private float _predictionEndPointRadius;
		private int _invisiblePredictions;
		private int _predictionLength;
		/// <summary>
		/// Counts non-jump calls since the last drag prediction started; see the throttle in
		/// UpdateForceVisualization.
		/// </summary>
		private int _lastMove;
		/// <summary>
		/// Holds only the most recent drag prediction coroutine, so that a jump can stop it.
		/// </summary>
		private System.Collections.IEnumerator _prediction;
		
		private GameObject[] _debugPoints;
		private GameObject _arrow;
		
		private CharacterSoundInterface _soundInterface;
		
		
		private Mesh _arrowMesh;
		private Mesh _predictionMesh;
		private Mesh _predictionEndMesh;
		
		void Awake() {
			_instance = this;
		}
		
		void Start() {
			PropertyCenter propCenter = PropertyCenterPattern.Instance as PropertyCenter;
			
			// Without a PropertyCenter every setting keeps its default (false, null, zero), so
			// neither the markers nor the arrow are built.
			if(null != propCenter) {
				_showArrow = propCenter.showArrow;
				_showPrediction = propCenter.showPrediction;
				_forceTexture = propCenter.forceTexture;
				_predictionTexture = propCenter.predictionTexture;
				_predictionDeathTexture = propCenter.predictionDeathTexture;
				_predictionEndTexture = propCenter.predictionEndTexture;
				_minWidth = propCenter.minWidth;
				_maxWidth = propCenter.maxWidth;
				_minLength = propCenter.minJumpSpeed;
				_maxLength = propCenter.maxJumpSpeed;
				_showMaterial = propCenter.showMaterial;
				_predictionLength = propCenter.predictionLength;
				_predictionPointsRadius = propCenter.predictionPointsRadius;
				_predictionEndPointRadius = propCenter.predictionEndPointRadius;
				_invisiblePredictions = propCenter.invisiblePredictions;
				
				if(_showPrediction) {
					// One marker per predicted step; the last index gets the larger end quad.
					_debugPoints = new GameObject[_predictionLength];
					
					//PredictedPoint
					_predictionMesh = new Mesh();
					// A square of side twice the radius, centred on the object's origin in its
					// local XY plane and drawn as two triangles over the full texture.
					_predictionMesh.vertices = new Vector3[] {
						new Vector3(-_predictionPointsRadius, -_predictionPointsRadius, 0),
						new Vector3(-_predictionPointsRadius, _predictionPointsRadius, 0),
						new Vector3(_predictionPointsRadius,  _predictionPointsRadius, 0),
						new Vector3(_predictionPointsRadius, -_predictionPointsRadius, 0)
					};
					_predictionMesh.uv = new Vector2[]
					{
					    new Vector2(0, 0), 
						new Vector2(0, 1), 
						new Vector2(1, 1), 
						new Vector2(1, 0)
					};
					_predictionMesh.triangles = new int[]
					{
					   0, 1, 2,
					   0, 2, 3,
					};
					_predictionMesh.RecalculateNormals();
					
					//PredictedEnd
					_predictionEndMesh = new Mesh();
					_predictionEndMesh.vertices = new Vector3[] {
						new Vector3(-_predictionEndPointRadius, -_predictionEndPointRadius, 0),
						new Vector3(-_predictionEndPointRadius, _predictionEndPointRadius, 0),
						new Vector3(_predictionEndPointRadius,  _predictionEndPointRadius, 0),
						new Vector3(_predictionEndPointRadius, -_predictionEndPointRadius, 0)
					};
					_predictionEndMesh.uv = new Vector2[]
					{
					    new Vector2(0, 0), 
						new Vector2(0, 1), 
						new Vector2(1, 1), 
						new Vector2(1, 0)
					};
					_predictionEndMesh.triangles = new int[]
					{
					   0, 1, 2,
					   0, 2, 3,
					};
					_predictionEndMesh.RecalculateNormals();
					
					
					for(int i = 0; i < _predictionLength; i++) {
						_debugPoints[i] = new GameObject("predictionNode" + (i+1), typeof(MeshRenderer), typeof(MeshFilter));
						
						_debugPoints[i].transform.parent = this.transform;
						
						if(i != _predictionLength-1)
						{
							_debugPoints[i].GetComponent<MeshFilter>().mesh = _predictionMesh;
						}
						else
						{
							_debugPoints[i].GetComponent<MeshFilter>().mesh = _predictionEndMesh;
						}
						
						// Markers start inactive; UpdatePredictionCurve treats the highest-index
						// active one as the path's end.
						_debugPoints[i].SetActive(false);
						
						_debugPoints[i].GetComponent<MeshRenderer>().material = _predictionTexture;
					}
				}
			}
			else if(debug) {
				Debug.Log("PropertyCenter Instance not found!");
			}
			
			_soundInterface = CharacterSoundInterface.Instance;
			
			if(debug && null == _soundInterface)
				Debug.Log("CharacterSoundInterface Instance not found!");
			
			// The arrow needs both flags; UpdateForceVisualization checks the same pair before
			// touching _arrowMesh, which stays null otherwise.
			if(_showMaterial && _showArrow) {
				_arrowMesh = new Mesh();
				_arrowMesh.name = "arrow";
			
				_arrow = new GameObject("arrow", typeof(MeshRenderer), typeof(MeshFilter));
				_arrow.transform.parent = this.transform;
				_arrow.GetComponent<MeshFilter>().mesh = _arrowMesh;
				_arrow.AddComponent<MeshCollider>();
			}
			
		}
		
		//Used to mark the last Prediction Point as the end to show the agent's result.
		private GameObject _lastOne = null;
		private int _currentPredictionLength;
		private bool _deathPredicted=false;
		/// <summary>
		/// Restores the marker styled on the previous call to the normal quad and material, then
		/// picks the active marker with the highest index and gives it the end quad with the death
		/// or the end material. The bool argument shadows the _deathPredicted field. It reads
		/// _debugPoints, which exists only when prediction was enabled in Start.
		/// </summary>
		public void UpdatePredictionCurve(GameObject[] _predictionPositions,bool _deathPredicted)
		{
			if(_lastOne != null)
			{
					_lastOne.GetComponent<MeshRenderer>().material = _predictionTexture;
					_lastOne.GetComponent<MeshFilter>().mesh = _predictionMesh;
			}
				_lastOne = null;
				for(int i = 0; i < _debugPoints.Length; i++) {
					if(_debugPoints[i].activeSelf == true)
					{
						_lastOne = _debugPoints[i];
					}
					
				}
				
				if(_lastOne != null)
				{
					if(_deathPredicted) {
						_lastOne.GetComponent<MeshRenderer>().material = _predictionDeathTexture;
						_lastOne.GetComponent<MeshFilter>().mesh = _predictionEndMesh;
						// Only the death marker has its rotation reset to identity.
						_lastOne.transform.rotation = Quaternion.identity;
					} else {
						_lastOne.GetComponent<MeshRenderer>().material = _predictionEndTexture;
						_lastOne.GetComponent<MeshFilter>().mesh = _predictionEndMesh;
					}
					
					
				}
		}
		/// <summary>
		/// Updates the force visualization.
		/// </summary>
		/// <param name="_input_data">_input_data.</param>
		/// <param name="jump">If set to <c>true</c> jump.</param>
		public void UpdateForceVisualization (InputContainer _input_data, bool jump) {
			
			// A connected controller hides the arrow on every call; without one the setting read
			// at Start holds.
			bool showArrow = _showArrow && !InputControl.hasControllerConnection;

			if(_showMaterial && showArrow) {
				_arrowMesh.Clear();
				
				Vector3 swipe = _input_data.firstPos - _input_data.lastPos;
				// The width factor falls linearly from _maxWidth at the shortest swipe to
				// _minWidth at the longest. Example with widths 0.5 and 1 and lengths 5 and 15: a
				// swipe of length 10 gives 1 - 5/10 = 0.5 and factor 0.5 + 0.5 * 0.5 = 0.75, so
				// each side reaches 1 * 0.75 / 2 = 0.375 from the centre line.
				float factor = _minWidth + (_maxWidth - _minWidth) * (1 - (swipe.magnitude - _minLength) / (_maxLength - _minLength));
				// The corners run from lastPos along the swipe to lastPos + swipe, which is the
				// first point in XY. Each corner is pushed sideways by the half width through a 90
				// or -90 degree turn about Z, with the base at depth 1.5.
				_arrowMesh.vertices = new Vector3[]{
					Quaternion.Euler(0, 0, 90) * swipe.normalized * _maxWidth * (factor / 2) + new Vector3(_input_data.lastPos.x, _input_data.lastPos.y, 1.5f),
					Quaternion.Euler(0, 0, 90) * swipe.normalized * _maxWidth * (factor / 2) + new Vector3(_input_data.lastPos.x, _input_data.lastPos.y, 1.5f) + swipe,
					Quaternion.Euler(0, 0, -90) * swipe.normalized * _maxWidth * (factor / 2) + new Vector3(_input_data.lastPos.x, _input_data.lastPos.y, 1.5f) + swipe,
					Quaternion.Euler(0, 0, -90) * swipe.normalized * _maxWidth * (factor / 2) + new Vector3(_input_data.lastPos.x, _input_data.lastPos.y, 1.5f) };
				_arrowMesh.uv = new Vector2[]{new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
				_arrowMesh.triangles = new int[]{ 0, 1, 2, 0, 2, 3 };
				_arrowMesh.RecalculateNormals();
				
				_arrow.GetComponent<MeshFilter>().mesh = _arrowMesh;
				_arrow.GetComponent<MeshRenderer>().material = _forceTexture;
			} else {
				// Without the material setting, the arrow shows only as a debug line.
				if(showArrow)
					Debug.DrawLine(_input_data.firstPos, _input_data.lastPos, Color.red);
			}
			
			if(_showPrediction) {
				// The null check guards only the AddComponent statement; the branches below run on
				// every call.
				if(BehaviourPrediction.Instance == null)
					this.gameObject.AddComponent<BehaviourPrediction>();
					// On a jump, the last prediction started while dragging is stopped before a
					// final one starts with the late-update flag set.
					if(jump){
						//Stop Current before updating
						if(_prediction != null) StopCoroutine(_prediction);
						//Start new with late update
							StartCoroutine(BehaviourPrediction.Instance.GetPredictedPositions(_input_data, _debugPoints, _deathPredicted, _invisiblePredictions,true));
					}else if(_lastMove>4)
					{ //Update every 5 fixedUpdates if a swipe takes place
						
						// _lastMove counts from 0: five calls raise it to 5, and the sixth starts
						// a prediction and resets it. So during a drag, one prediction begins
						// every six calls.
						_prediction = BehaviourPrediction.Instance.GetPredictedPositions(_input_data, _debugPoints, _deathPredicted, _invisiblePredictions,false);
						StartCoroutine(_prediction);
						// Records the swipe this prediction was started with.
						_lastSwipe = _input_data.swipeInput;
						_lastMove = 0;
					}else 
						_lastMove++;

			}
			
		}
		
	
	}
}

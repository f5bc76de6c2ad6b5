using System.Collections.Generic;
using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's path analyser: UpdatePath drops markers (clones of the prefabs) along
	/// the avatar's path, under this object, and records them in _pathPoints.
	/// </summary>
	public class PathAnalyserPattern : MonoBehaviour
	{
		public int pathFileNumber;
		public float pathPointIntervalTime = 0.5f;
		public float pathGlobalScale = 1f;
		public bool blindAnalysis;
		public Transform pathPointStandardPrefab, pathPointInputLeftPrefab, pathPointInputRightPrefab, pathPointInputThirdPrefab;

		protected Transform _avatar_trans;
		protected string _filePath;
		protected float _lastPoint_time;
		protected List<PathPoint> _pathPoints = new List<PathPoint>();

		public PathAnalyserPattern()
		{
		}

		public virtual void Start()
		{
		}

		protected virtual void SetFilePath()
		{
		}

		public virtual void UpdatePath(PathData path_data)
		{
		}

		/// <summary>The folder of the path files, ending in '/'.</summary>
		protected static string GetPathGeneric()
		{
			return Application.persistentDataPath + "/";
		}
	}
}

using System;
using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// The level's current spawn point; setting a new one first tells every flag to reset.
	/// </summary>
	public static class RespawnManager
	{
		public static event Action ResetPoints;

		private static Transform _spawnPoint;

		public static void SetSpawnPoint(Transform spawnPoint)
		{
			if (ResetPoints != null) { ResetPoints(); }
			_spawnPoint = spawnPoint;
		}

		public static Transform GetCurrentSpawnPoint()
		{
			return _spawnPoint;
		}
	}
}

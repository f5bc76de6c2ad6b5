using UnityEngine;

namespace LanbeTra.Lanvaren
{
	/// <summary>
	/// Base of each mode's tunable values. A mode that keeps them in a file (Hopter, Floater)
	/// names it in SetFilePath and reads and writes it; the others have no file.
	/// </summary>
	public class PropertyCenterPattern : MonoBehaviour
	{
		private static PropertyCenterPattern _instance;
		public static PropertyCenterPattern Instance
		{
			get { return _instance; }
		}

		public int propertyFileNumber;
		protected string _filePath;
		protected string _filePostfix = ".sorg";

		public virtual void Awake()
		{
			_instance = this;
		}

		/// <summary>The folder of the property and path files, ending in '/'.</summary>
		protected static string GetPathGeneric()
		{
			return Application.persistentDataPath + "/";
		}

		public virtual bool RestorePropertiesFromFile()
		{
			return false;
		}

		protected virtual void SetFilePath()
		{
		}

		protected virtual bool SavePropertiesDataToFile()
		{
			return false;
		}

		/// <summary>Names the file, then saves the values to it.</summary>
		public bool SavePropertiesToFile()
		{
			SetFilePath();
			return SavePropertiesDataToFile();
		}
	}
}

using UnityEngine;
using System.IO;
using LanbeTra.Lanvaren;

public delegate void GuiInitializeEventHandler(bool leavingLevel);
public delegate void GuiCounterEventHandler(int level, int maxPoints, int currPoints, int bonusPoints);
public delegate void GuiAdjustmentEventHandler(int level);
	
	
namespace LanbeTra.Lanvaren.UI
{	
	/// <summary>
	///  class that saves and restores level vars to and from a file to provide level progress persistence
	///	Checks everything for running through once after the level has ended or any other vars have been 
	///	changed that might affect any variables already asved to the file. It does this on the level's completion...
	
	/// </summary>
	public static class GameProgressData
	{	
		public 	static event GuiInitializeEventHandler InitializeDataGuiEvent;
		public 	static event GuiAdjustmentEventHandler CompleteLevelEvent;
		public 	static event GuiAdjustmentEventHandler PerfectLevelEvent;
		public 	static event GuiAdjustmentEventHandler UnlockableWheelEvent;
		public 	static event GuiAdjustmentEventHandler UnlockedWheelEvent;
		public 	static event GuiAdjustmentEventHandler CompleteWheelEvent;
		public 	static event GuiAdjustmentEventHandler PerfectWheelEvent;
		public 	static event GuiCounterEventHandler PointGainEvent;

		
		// debug
		public static bool debug;
		
		// setup vars
		private static bool _fileExists;
		private static string _filePath;

		#region SOME RESOURCE BASED VARS
		public const int 	COLL_VALUE_STD		= 1;
		public const int 	COLL_VALUE_END1		= 5;
		public const int 	COLL_VALUE_END2		= 10;
		public const int 	COLL_VALUE_END3		= 15;
        public const int 	WHEELS_COUNT		= 10;
		public const int 	LEVELS_PER_WHEEL	= 8;
		public const int 	LEVELS_COUNT		
			= WHEELS_COUNT * LEVELS_PER_WHEEL;
		public static int 	TOTAL_POINTS_PER_LEVEL	= 50;
		public static int 	WHEEL_UNLOCK_COSTS  = 500;
		#endregion
		
		#region SAVE VARS
        
		// current global save game state vars
		private static int[] 	_maxLevelPointsGained 		= new int[LEVELS_COUNT];			// int, holds maximum points gained per Level		e.g. 100
		private static float[] 	_percentLevelPointsGained 	= new float[LEVELS_COUNT];			// float, holds percentage points gained per Level	e.g. 0.98%    <--> which might be star rank 3 for example
		private static bool[] 	_levelsCompleted 			= new bool[LEVELS_COUNT];			// bool, holds current completion state of levels 
		private static bool[] 	_levelsPerfected 			= new bool[LEVELS_COUNT];			// bool, holds current perfection state of levels 
		
		private static bool[] 	_wheelsUnlocked 			= new bool[WHEELS_COUNT];			// bool, holds current unlock state of music wheels
		private static bool[] 	_wheelsUnlockable			= new bool[WHEELS_COUNT];			// bool, holds current unlockState state of music wheels
		private static bool[] 	_wheelsCompleted 			= new bool[WHEELS_COUNT];			// bool, holds current completion state of music wheels 
		private static bool[] 	_wheelsPerfected 			= new bool[WHEELS_COUNT];			// bool, holds current perfection state of music wheels 
		
		private static bool		_tutorialGlobal				= true;
		private static bool		_tutorialJumper				= true;
		private static bool		_tutorialHopter				= true;
		private static bool		_tutorialRunner				= true;
		private static bool		_tutorialFloater			= true;
		
		private static bool		_sound						= true;
		private static int		_language					= 0;			// language enum system cast Int  GameLanguage
		#endregion

		#region RUNTIME VARS
		private static int		_selectedLevel				=   0; 		// holds currently selected level number in range 	[1]  to [LEVELS_COUNT]
		private static int		_selectedWheel				= -1;		// holds currently selected wheel number in range	[1]  to [WHEEL_COUNT]
		private static int		_selectedWheelSection		=  1;		// holds currently selected wheel section in range	[1]	 to [LEVELS_PER_WHEEL]
		private static int 		_gamePointsLeft				=   0;		// int, currently unspent gamepoints earned
		private static int 		_gamePointsOld				=   0;		// int, currently unspent gamepoints earned on level start
		private static int 		_gamePointsSpent			=   0;		// int, currently spent gamepoints consumed for unlocking wheels
		private static float 	_lastCompletionPercent;					// float, last level completion percent	
		private static int 		_currentLevelPoints;					// int, last level points gained
		#endregion


		
		/// <summary>
		///  constructor - initialize, check file existance and act accordingly
		/// </summary>		
		static GameProgressData()
		{
			CheckForFile();
		}

				
		#region REGISTER EVENT METHODS FOR INIT METHOD
		/// <register delegates for the events> note: addresses listener methods when gui object is instantiated i.e. START 
		/// events are broadcasted from function Initialize_Visuals() in this script 
		/// registered so that when events are called, the GUI gets initialized or changed to reflect any changes that have occured
		/// </register>
		public static void RegisterForDataGuiInitEvent(GuiInitializeEventHandler handler) 			{ InitializeDataGuiEvent += handler; }
		public static void UnregisterFromDataGuiInitEvent(GuiInitializeEventHandler handler) 		{ InitializeDataGuiEvent -= handler; }
		/// <register delegates for the events> note: addresses listener methods when gui object is instantiated i.e. START 
		/// events are broadcasted from functions Visual updates in this script 
		/// registered so that when events are called, the GUI gets initialized or changed to reflect any changes that have occured
		/// </register>
		public static void RegisterForCompleteLevelEvent(GuiAdjustmentEventHandler handler) 		{ CompleteLevelEvent += handler; }					
		public static void UnregisterFromCompleteLevelEvent(GuiAdjustmentEventHandler handler)	{ CompleteLevelEvent -= handler; }
		public static void RegisterForPerfectLevelEvent(GuiAdjustmentEventHandler handler) 			{ PerfectLevelEvent += handler; }
		public static void UnregisterFromCPerfectLevelEvent(GuiAdjustmentEventHandler handler) 		{ PerfectLevelEvent -= handler; }

		/// <register delegates for the events> note: addresses listener methods when gui object is instantiated i.e. START 
		/// events are broadcasted from functions Visual updates in this script 
		/// registered so that when events are called, the GUI gets initialized or changed to reflect any changes that have occured
		/// </register>
		public static void RegisterForUnlockableWheelEvent(GuiAdjustmentEventHandler handler) 		{ UnlockableWheelEvent += handler; }		
		public static void UnregisterFromUnlockableWheelEvent(GuiAdjustmentEventHandler handler) 	{ UnlockableWheelEvent -= handler; }
		public static void RegisterForUnlockedWheelEvent(GuiAdjustmentEventHandler handler) 		{ UnlockedWheelEvent += handler; }
		public static void UnregisterFromUnlockedWheelEvent(GuiAdjustmentEventHandler handler) 		{ UnlockedWheelEvent -= handler; }
		public static void RegisterForCompleteWheelEvent(GuiAdjustmentEventHandler handler) 		{ CompleteWheelEvent += handler; }					
		public static void UnregisterFromCompleteWheelEvent(GuiAdjustmentEventHandler handler)		{ CompleteWheelEvent -= handler; }
		public static void RegisterForPerfectWheelEvent(GuiAdjustmentEventHandler handler) 			{ PerfectWheelEvent += handler; }
		public static void UnregisterFromPerfectWheelEvent(GuiAdjustmentEventHandler handler) 		{ PerfectWheelEvent -= handler;	}
		/// <register delegates for the events> note: addresses listener methods when gui object is instantiated i.e. START 
		/// events are broadcasted from functions Visual updates in this script 
		/// registered so that when events are called, the GUI gets initialized or changed to reflect any changes that have occured
		/// </register>
		public static void RegisterForPointGainEvent(GuiCounterEventHandler handler) 				{ PointGainEvent += handler; }		
		public static void UnregisterFromPointGainEvent(GuiCounterEventHandler handler) 			{ PointGainEvent -= handler; }
		#endregion
		
		
		/// <summary>
		/// Checks if file exists and restore data
		/// </summary>
		static void CheckForFile()
		{	
			// The binary save and its text copy both live in Application.persistentDataPath. Only
			// the binary file is ever read back.
			_filePath = GetPathGeneric() + "SaveGame.sorg";
			Debug.Log(_filePath);
			// The static constructor runs this on the first access to the class. A file that
			// exists but fails to read leaves _fileExists false, so the defaults below replace the
			// partly read values and are written back over it.
			if(File.Exists(_filePath)) { _fileExists = RestoreDataFromFile(); }			
			if(!_fileExists) { InitDataStructure(false); }
		}
		
		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <returns>The file path.</returns>
		static string GetFilePath()
		{ 	return _filePath;
		}
		
		
		/// <summary>
		/// Gets the path generic.
		/// </summary>
		/// <returns>The path generic.</returns>
		static string GetPathGeneric()
		{
            return Application.persistentDataPath + "/";					
		}
		
		
		/// <summary>
		/// setting the initial basic values that the game needs
		/// </summary>
		static void InitDataStructure(bool isReset)
		{
            // selection
            _selectedLevel =  1;
            _selectedWheel =  1;
			_selectedWheelSection = 1;
            // cash
            _gamePointsLeft =   0;
            _gamePointsSpent =   0;

            // levels
            for(int i = 0;i<LEVELS_COUNT;i++) { 	_maxLevelPointsGained[i] 		= 0; }
			for(int i = 0;i<LEVELS_COUNT;i++) { 	_percentLevelPointsGained[i]	= 0; }
			for(int i = 0;i<LEVELS_COUNT;i++) { 	_levelsCompleted[i] 			= false; }
			for(int i = 0;i<LEVELS_COUNT;i++) { 	_levelsPerfected[i] 			= false; }

            // wheels
            _wheelsUnlocked[0] = true; for(int i = 1;i<WHEELS_COUNT;i++) { _wheelsUnlocked[i] = false; }
			_wheelsUnlockable[0] = true; for(int i = 1;i<WHEELS_COUNT;i++) { _wheelsUnlockable[i] = false; }
			for(int i = 0;i<WHEELS_COUNT;i++) { 	_wheelsCompleted[i] 		= false; }
			for(int i = 0;i<WHEELS_COUNT;i++) { 	_wheelsPerfected[i] 		= false; }

			// tutorial
			_tutorialGlobal = true;		TutorialManager.TutorialOn = _tutorialGlobal;
			_tutorialHopter = true;
			_tutorialRunner = true;
			_tutorialJumper = true;
			_tutorialFloater = true;

			// On first start the language comes from the system language. Languages the game has
			// no case for fall back to English.
			if (!isReset)
			{
				// sound
				_sound = true;

				// language
				switch (Application.systemLanguage)
				{
			 	    case SystemLanguage.English:
				            _language = (int)Language.ENG;
				        break;
			        case SystemLanguage.French:
				            _language = (int)Language.FRA;
				        break;
			        case SystemLanguage.German:
				            _language = (int)Language.GER;
				        break;
			        case SystemLanguage.Spanish:
				            _language = (int)Language.ESP;
				        break;
			        case SystemLanguage.Italian:
				            _language = (int)Language.ITA;
				        break;
				    default:
				            _language = (int)Language.ENG;
				        break;
				}
				// The language manager has to be updated here as well, since the saved int alone
				// does not change the shown language.
				LanguageManager.CurrentLanguage = GameLanguage;
			}

			_fileExists = SaveDataToFile();
		}

		/// <summary>
		/// Cheats all unlocks and completions etc.
		/// </summary>
		static void CheatDataStructure()
		{
	        // index
	        _selectedLevel = 1;
	        _selectedWheel = 1;
	        _selectedWheelSection = 1;
	        // cash
	        _gamePointsLeft = 500;
	        _gamePointsSpent = 5000;
	        // levels
	        for (int i = 0; i<LEVELS_COUNT; i++) { _maxLevelPointsGained[i] = TOTAL_POINTS_PER_LEVEL; }
	        for (int i = 0; i<LEVELS_COUNT; i++) { _percentLevelPointsGained[i] = 1; }
	        for (int i = 0; i<LEVELS_COUNT; i++) { _levelsCompleted[i] = true; }
	        for (int i = 0; i<LEVELS_COUNT; i++) { _levelsPerfected[i] = true; }
	        // wheels
	        for (int i = 0; i<WHEELS_COUNT; i++) { _wheelsUnlocked[i] = true; }
	        for (int i = 0; i<WHEELS_COUNT; i++) { _wheelsUnlockable[i] = true; }
	        for (int i = 0; i<WHEELS_COUNT; i++) { _wheelsCompleted[i] = true; }
	        for (int i = 0; i<WHEELS_COUNT; i++) { _wheelsPerfected[i] = true; }
            _fileExists = SaveDataToFile();
		}


		/// <summary>
		/// restoring game data from file
		/// </summary>
		static bool RestoreDataFromFile()
		{
			bool newFlag = true;
			
			// RESTORE
			
			if(File.Exists(_filePath))
			{
				FileStream fs = new FileStream(_filePath,FileMode.Open);
				BinaryReader br = new BinaryReader(fs);
				
				// A file that is too short throws EndOfStreamException, which is an IOException.
				// That case returns false, and the caller then rebuilds the defaults.
				try
				{	
					// index
					_selectedLevel					= br.ReadInt32();
					_selectedWheel					= br.ReadInt32();
					_selectedWheelSection			= br.ReadInt32();
					// cash
					_gamePointsLeft 				= br.ReadInt32();
					_gamePointsSpent 				= br.ReadInt32();
					// No points have been gained in this session yet, so the old value starts
					// equal to the current one.
					_gamePointsOld 					= _gamePointsLeft;
					// levels
					for(int i = 0;i<_maxLevelPointsGained.Length;i++) 			{ _maxLevelPointsGained[i] 			= br.ReadInt32(); 	}
					for(int i = 0;i<_percentLevelPointsGained.Length;i++) 		{ _percentLevelPointsGained[i] 		= br.ReadSingle();	}
					for(int i = 0;i<_levelsCompleted.Length;i++) 				{ _levelsCompleted[i] 				= br.ReadBoolean(); }
					for(int i = 0;i<_levelsPerfected.Length;i++) 				{ _levelsPerfected[i] 				= br.ReadBoolean(); }
					// wheels
					for(int i = 0;i<_wheelsUnlocked.Length;i++) 				{ _wheelsUnlocked[i] 				= br.ReadBoolean(); }
					for(int i = 0;i<_wheelsUnlockable.Length;i++) 				{ _wheelsUnlockable[i] 				= br.ReadBoolean(); }
					for(int i = 0;i<_wheelsCompleted.Length;i++) 				{ _wheelsCompleted[i] 				= br.ReadBoolean(); }
					for(int i = 0;i<_wheelsPerfected.Length;i++) 				{ _wheelsPerfected[i] 				= br.ReadBoolean(); }
					// tutorial
					_tutorialGlobal = br.ReadBoolean();	TutorialManager.TutorialOn = _tutorialGlobal;
					_tutorialJumper = br.ReadBoolean();
					_tutorialHopter = br.ReadBoolean();
					_tutorialRunner = br.ReadBoolean();
					_tutorialFloater = br.ReadBoolean();
					// sound
					_sound = br.ReadBoolean();
					// language
					_language = br.ReadInt32();					
					// The saved int is cast straight to Language, so the enum's numeric values
					// must stay stable between versions.
					LanguageManager.CurrentLanguage = GameLanguage;
				}
				catch(IOException ex)
				{
					Debug.Log("File reading error!");
					Debug.Log(ex.Message);
					newFlag = false;
					
					return newFlag;
				}			
				finally
				{
					// Closed on a failed read too, so the defaults can be written over the file.
					br.Close();
				}
			}
			else { newFlag = false; return newFlag; }
			// no saved game version found: create it. Done by caller.			
			return newFlag;
		}
		
		/// <summary>
		/// saving game data to a file in txt format. A debug method normally has once no use. It could be used for reseach sth. by the designers
		/// </summary>
		static bool SaveDataToTXT()
		{
			string DEBUG_filePath = GetPathGeneric() +"SaveGame.txt";
			bool newFlag = true;
			
			// SAVE
			
			// text file version
			try
			{	FileStream fs = new FileStream(DEBUG_filePath,FileMode.Create);					
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine("SELECTION");
				sw.WriteLine("Selected Level: "							+ _selectedLevel);
				sw.WriteLine("Selected Wheel: "							+ _selectedWheel);
				sw.WriteLine("Selected WheelSection: "					+ _selectedWheelSection);
				sw.WriteLine();
				sw.WriteLine("CURRENCY");
				sw.WriteLine("Currency Points Left: "					+ _gamePointsLeft);
				sw.WriteLine("Currency Points Spent: "					+ _gamePointsSpent);
				sw.WriteLine();
				sw.WriteLine("LEVELS -------------------------------------------------");
				sw.WriteLine();
				sw.WriteLine(">>> MAX POINTS");
				for(int i = 0;i<_maxLevelPointsGained.Length;i++) 		{ sw.WriteLine("Lv_"  + (i+1) + " Max Points Gained: "			+ _maxLevelPointsGained[i]); }
				sw.WriteLine();
				sw.WriteLine(">>> %100 POINTS");
				// Percent is stored as a fraction from 0 to 1, so 0.98 is printed as 98.
				for(int i = 0;i<_percentLevelPointsGained.Length;i++) 	{ sw.WriteLine("Lv_"  + (i+1) + " %100 Points Gained: "			+ _percentLevelPointsGained[i] * 100); }
				sw.WriteLine();
				sw.WriteLine(">>> COMPLETED");
				for(int i = 0;i<_levelsCompleted.Length;i++) 			{ sw.WriteLine("Lv_"  + (i+1) + " Completed: "					+ _levelsCompleted[i]); }
				sw.WriteLine();
				sw.WriteLine(">>> PERFECTED");
				for(int i = 0;i<_levelsPerfected.Length;i++)  			{ sw.WriteLine("Lv_"  + (i+1) + " Perfected: "					+ _levelsPerfected[i]); }
				sw.WriteLine();
				sw.WriteLine("WHEELS or BUNDLES --------------------------------------");
				sw.WriteLine();
				sw.WriteLine(">>> UNLOCKABLE");
				for(int i = 0;i<_wheelsUnlockable.Length;i++)  			{ sw.WriteLine("Wheel_"  + (i+1) + " Unlockable: "				+ _wheelsUnlockable[i]); }
				sw.WriteLine();
				sw.WriteLine(">>> UNLOCKED");
				for(int i = 0;i<_wheelsUnlocked.Length;i++)  			{ sw.WriteLine("Wheel_"  + (i+1) + " Unlocked: "				+ _wheelsUnlocked[i]); }
				sw.WriteLine();
				sw.WriteLine(">>> COMPLETED");
				for(int i = 0;i<_wheelsCompleted.Length;i++) 			{ sw.WriteLine("Wheel_"  + (i+1) + " Completed: "				+ _wheelsCompleted[i]); }
				sw.WriteLine();
				sw.WriteLine(">>> PERFECTED");
				for(int i = 0;i<_wheelsPerfected.Length;i++) 			{ sw.WriteLine("Wheel_"  + (i+1) + " Perfected: "				+ _wheelsPerfected[i]); }
				sw.WriteLine();
				sw.Close();
			}
			catch(IOException ex)
			{	Debug.Log("Text file writing error!");
				Debug.Log(ex.Message);				
				newFlag = false;
				
				return newFlag;
			}
			return newFlag;
		}
		
		
		/// <summary>
		/// saving game data to a file in native save format 
		/// </summary>
		public static bool SaveDataToFile()
		{
			// save it human readable into a txt for debugging presentation
			SaveDataToTXT();
			
			// save in binary format for use 
			bool newFlag = true;
			
			// SAVE

			try
			{	FileStream fs = new FileStream(_filePath,FileMode.Create);					
				BinaryWriter bw = new BinaryWriter(fs);
								
				// Order: selection, cash, the four level arrays, the four wheel arrays, the
				// tutorial flags, sound, language.
				bw.Write(_selectedLevel);
				bw.Write(_selectedWheel);
				bw.Write(_selectedWheelSection);
				bw.Write(_gamePointsLeft);
				bw.Write(_gamePointsSpent);
				for(int i = 0;i<_maxLevelPointsGained.Length;i++) 			{ bw.Write(_maxLevelPointsGained[i]); }
				for(int i = 0;i<_percentLevelPointsGained.Length;i++) 		{ bw.Write(_percentLevelPointsGained[i]); }
				for(int i = 0;i<_levelsCompleted.Length;i++) 				{ bw.Write(_levelsCompleted[i]); }
				for(int i = 0;i<_levelsPerfected.Length;i++) 				{ bw.Write(_levelsPerfected[i]); }
				for(int i = 0;i<_wheelsUnlocked.Length;i++) 				{ bw.Write(_wheelsUnlocked[i]); }
				for(int i = 0;i<_wheelsUnlockable.Length;i++) 				{ bw.Write(_wheelsUnlockable[i]); }
				for(int i = 0;i<_wheelsCompleted.Length;i++) 				{ bw.Write(_wheelsCompleted[i]); }
				for(int i = 0;i<_wheelsPerfected.Length;i++) 				{ bw.Write(_wheelsPerfected[i]); }
				bw.Write(_tutorialGlobal);
				bw.Write(_tutorialJumper);
				bw.Write(_tutorialHopter);
				bw.Write(_tutorialRunner);
				bw.Write(_tutorialFloater);
				bw.Write(_sound);
				bw.Write(_language);
				
				bw.Close();
			}
			catch(IOException ex)
			{	Debug.Log("File writing error!");
				Debug.Log(ex.Message);				
				newFlag = false;
				
				return newFlag;
			}
			return newFlag;
		}
		
		
		/// <summary>
		/// Resets the file data.
		/// </summary>
		public static void ResetFileData()
		{	// reset maximum values absolut
			InitDataStructure(true);
			Initialize_Visuals(false);									
		}

		/// <summary>
		/// Cheats the file data. - unlocks and completes all wheels for debugging
		/// </summary>
		public static void CheatFileData()
		{	// unlock and complete all wheels and stars for debugging
			CheatDataStructure();
			Initialize_Visuals(false);
		}

		/// <summary>
		/// Adjusts the data on level start.
		/// </summary>
		public static void AdjustDataOnLevelStart()
		{	// reset current points for this level
			ResetCurrentLevelPoints();
		}

		/// <summary>
		/// Adjusts the data on level completion.
		/// </summary>
		/// <param name="points">Points.</param>
		/// <param name="bonus">Bonus.</param>
		public static void AdjustDataOnLevelCompletion(int points, int bonus)
		{	// try to complete level and set stars
			TryToCompleteLevel(_selectedLevel);
			SetCurrentLevelPoints(_selectedLevel,points,bonus);
			// try to complete wheel
			TryToCompleteWheel(_selectedWheel);
			// try to unlock next wheel dependant on wheel completion
			if (_selectedWheel < WHEELS_COUNT) { TryToSetWheelUnlockable(_selectedWheel +1); }
			// save after every level
			SaveDataToFile();
		}

		#region LOCAL PROP ACCESSORS
		/// <summary>
		/// Gets the game points old.
		/// </summary>
		/// <value>The game points old.</value>
		public static int GamePointsOld {
			get { 	return _gamePointsOld; }
		}
		
		/// <summary>
		/// Gets the game currency available. (e.g. wheel costs)
		/// </summary>
		/// <value>The game currency available.</value>
		public static int GamePoints {
			get { 	return _gamePointsLeft;	}
		}

		/// <summary>
		/// Gets the game points achieved alltogether
		/// Note: this is the number of calculated all points earned during the playthrough
		/// </summary>
		/// <value>The game points achieved alltogether.</value>
		public static int GamePointsAchievedAlltogether {
			// Total earned over the whole game, since unlocking only moves points from left to
			// spent. For example, 120 left plus 500 spent gives 620.
			get { 	return _gamePointsLeft + _gamePointsSpent; }
		}
		#endregion

		#region PUBLIC PROP ACCESSORS
		/// <summary>
		/// Gets the level star percent from a level
		/// Note: the result decides how many stars are shown on the completion screen. Properly calculated decides as well on number of stars on list screen
		/// </summary>
		/// <returns>The level star percent.</returns>
		/// <param name="level">Level.</param>
		public static float GetLevelStarPercent(int level)
		{	int __byteLevel = level-1;
			return _percentLevelPointsGained[__byteLevel];
		}

		/// <summary>
		/// Gets the level stars from a level.
		/// Note: has a max of 3 stars after level completion
		/// </summary>
		/// <returns>The level stars.</returns>
		/// <param name="level">Level.</param>
		public static int GetLevelStarsMax(int level)
		{	int __byteLevel = level-1;
			float __star = GetLevelStarPercent(level);
			
			if (__star <= 0.5f) 				{ return 0; }
			else if (__star > 0.5 && 
					 __star <= 0.75) 			{ return 1; }
			else if (__star > 0.75 && 
					 __star < 1) 				{ return 2; }
			else if (__star == 1) 				{ return 3; }

			return 0;
		}

		/// <summary>
		/// Gets the last level stars.
		/// Note: has a max of 3 stars after last level completion
		/// </summary>
		/// <returns>The level stars last.</returns>
		public static int GetLevelStarsLast()
		{	float __star = _lastCompletionPercent;
			
			if (__star <= 0.5f) 				{ return 0; }
			else if (__star > 0.5 && 
					 __star <= 0.75) 			{ return 1; }
			else if (__star > 0.75 && 
					 __star < 1) 				{ return 2; }
			else if (__star == 1) 				{ return 3; }
			
			return 0;
		}

		/// <summary>
		/// Gets the level points max.
		/// </summary>
		/// <returns>The level points max.</returns>
		/// <param name="level">Level.</param>
		public static int GetLevelPointsMax(int level)
		{	int __byteLevel = level-1;
			if (__byteLevel < 0 || level > _maxLevelPointsGained.Length) { return -1; }
			return _maxLevelPointsGained[__byteLevel];
		}

		/// <summary>
		/// Gets the state of the level completed.
		/// </summary>
		/// <returns>The level complete state.</returns>
		/// <param name="level">Level.</param>
		public static bool GetLevelCompleteState(int level)
		{	int __byteLevel = level-1;
			if (__byteLevel < 0 || level > _levelsCompleted.Length) { return false; }
			return _levelsCompleted[__byteLevel];
		}

		/// <summary>
		/// Gets the state of the level perfected.
		/// </summary>
		/// <returns>The level perfected state.</returns>
		/// <param name="level">Level.</param>
		public static bool GetLevelPerfectedState(int level)
		{	int __byteLevel = level-1;
			if (__byteLevel < 0 || level > _levelsPerfected.Length) { return false;	}
			return _levelsPerfected[__byteLevel];
		}

		/// <summary>
		/// Gets the state of the wheel unlockable.
		/// </summary>
		/// <returns>The wheel unlockable state.</returns>
		/// <param name="wheel">Wheel.</param>
		public static bool GetWheelUnlockableState(int wheel)
		{	int __byteWheel = wheel-1;
			if (__byteWheel < 0 || wheel > _wheelsUnlockable.Length) { return false; }
			return _wheelsUnlockable[__byteWheel];
		}

		/// <summary>
		/// Gets the state of the wheel unlocked.
		/// </summary>
		/// <returns>The wheel unlocked state.</returns>
		/// <param name="wheel">Wheel.</param>
		public static bool GetWheelUnlockedState(int wheel)
		{	int __byteWheel = wheel-1;
			if (__byteWheel < 0 || wheel > _wheelsUnlocked.Length) { return false; }
			return _wheelsUnlocked[__byteWheel];
		}

		/// <summary>
		/// Gets the state of the wheel completed.
		/// </summary>
		/// <returns>The wheel completed state.</returns>
		/// <param name="wheel">Wheel.</param>
		public static bool GetWheelCompletedState(int wheel)
		{	int __byteWheel = wheel-1;
			if (__byteWheel < 0 || wheel > _wheelsCompleted.Length) { return false;	}
			return _wheelsCompleted[__byteWheel];
		}

		/// <summary>
		/// Gets the state of the wheel perfected.
		/// </summary>
		/// <returns>The wheel perfected state.</returns>
		/// <param name="wheel">Wheel.</param>
		public static bool GetWheelPerfectedState(int wheel)
		{	int __byteWheel = wheel-1;
			if (__byteWheel < 0 || wheel > _wheelsPerfected.Length) { return false; }
			return _wheelsPerfected[__byteWheel];
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> tutorial global.
		/// </summary>
		/// <value><c>true</c> if tutorial global; otherwise, <c>false</c>.</value>
		public static bool TutorialGlobal {
			get { 	return _tutorialGlobal; 		}
			set { 	_tutorialGlobal = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> tutorial jumper.
		/// </summary>
		/// <value><c>true</c> if tutorial jumper; otherwise, <c>false</c>.</value>
		public static bool TutorialJumper {
			get { 	return _tutorialJumper; 		}
			set { 	_tutorialJumper = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> tutorial hopter.
		/// </summary>
		/// <value><c>true</c> if tutorial hopter; otherwise, <c>false</c>.</value>
		public static bool TutorialHopter {
			get { 	return _tutorialHopter; 	}
			set { 	_tutorialHopter = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> tutorial runner.
		/// </summary>
		/// <value><c>true</c> if tutorial runner; otherwise, <c>false</c>.</value>
		public static bool TutorialRunner {
			get { 	return _tutorialRunner; 	}
			set { 	_tutorialRunner = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> tutorial floater
		/// </summary>
		/// <value><c>true</c> if tutorial floater; otherwise, <c>false</c>.</value>
		public static bool TutorialFloater {
			get { 	return _tutorialFloater; 	}
			set { 	_tutorialFloater = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GameProgressData"/> sound.
		/// </summary>
		/// <value><c>true</c> if sound; otherwise, <c>false</c>.</value>
		public static bool Sound {
			get {	return _sound; 	}
			set {	_sound = value; 	}
		}

		/// <summary>
		/// Gets or sets the game language.
		/// </summary>
		/// <value>The game language.</value>
		public static Language GameLanguage {
			get {	return (Language)_language;	}
			set {	_language = (int)value; 	}
		}

		/// <summary>
		/// Gets the last index of the selected wheel.
		/// Note: allowed range [-1] && [WHEELS_COUNT]  -1 for starting
		/// </summary>
		/// <value>The last index wheel.</value>
		public static int SelectedWheel {
			get { 	return _selectedWheel;	}
		}

		/// <summary>
		/// Gets the index of the last selected level.
		/// Note: allowed range [0] && [LEVELS_COUNT]   0 for starting
		/// </summary>
		/// <value>The last index level.</value>
		public static int SelectedLevel {
			get { 	return _selectedLevel;	}
		}

		/// <summary>
		/// Gets the selected wheel section.
		/// Note: there are LEVELS_PER_WHEEL number of levels on each wheel
		/// </summary>
		/// <value>The level wheel index.</value>
		public static int SelectedWheelSection {
			get { 	return _selectedWheelSection;	}
		}

		/// <summary>
		/// Sets the last index level
		/// Note: from Level selection screen, used in level completion to restore the state of the wheel previously entered
		/// </summary>
		/// <param name="level">Level.</param>
		public static void SetSelectedLevel(int level)
		{
			_selectedLevel = level;
			// set first section of slider to level section
			_selectedWheelSection = _selectedLevel % LEVELS_PER_WHEEL;
			if (_selectedWheelSection == 0) { _selectedWheelSection = LEVELS_PER_WHEEL; }
			_selectedWheel = 1 + (level-_selectedWheelSection)/LEVELS_PER_WHEEL;
		}

		/// <summary>
		/// Tries to complete level
		/// </summary>
		/// <returns><c>true</c>, if to complete level was tryed, <c>false</c> otherwise.</returns>
		/// <param name="level">Level.</param>
		static bool TryToCompleteLevel(int level)
		{	if (debug) { Debug.Log("Try Level Complete: " + level); }
			int __byteLevel = level-1;
			if (!_levelsCompleted[__byteLevel]) 
			{	_levelsCompleted[__byteLevel] = true;
				CompleteLevel_Visuals(level);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Gets the current level points.
		/// Note: this is the calculated current level points series only
		/// </summary>
		/// <value>The current level points.</value>
		public static int CurrentLevelPoints {
			get { 	return _currentLevelPoints;	}
		}
		
		/// <summary>
		/// Resets the current level points.
		/// </summary>
		static void ResetCurrentLevelPoints()
		{	_currentLevelPoints = 0;
		}
		
		/// <summary>
		/// Sets the current level points.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="points">Points.</param>
		/// <param name="bonus">Bonus.</param>
		static void SetCurrentLevelPoints(int level, int points, int bonus)
		{	// level highscore new
			bool __highscore = false;
			// set current temporary level points (this level)
			_currentLevelPoints = points;
			if (debug) { Debug.Log("Lv_" + level + " Points: " + _currentLevelPoints); }
			// set maximum level points respectively 
			int __byteLevel = level-1; // e.g. level 1 = Lv1
			if (_maxLevelPointsGained[__byteLevel]<points) 
			{	__highscore = true;
				_maxLevelPointsGained[__byteLevel] = points;
				if (debug) { Debug.Log("Lv_" + level + " New Points Maximum: " + _maxLevelPointsGained[__byteLevel]); }
			}
			_gamePointsOld = _gamePointsLeft;
			// add game points total (song)
			_gamePointsLeft += points;
			// add game points bonus (strikes)
			_gamePointsLeft += bonus;
			if (debug) { Debug.Log("Calc Currency Left: " + _gamePointsLeft); }
			// calc the completion percent
			CalcLevelCompletionPercent(level,points,__highscore);
			// call gui updates on events
			GainPoints_Visuals(level,_maxLevelPointsGained[__byteLevel],points,bonus);
		}
		
		/// <summary>
		/// Calcs the level completion percent.
		/// </summary>
		/// <returns><c>true</c>, if level completion percent was calced, <c>false</c> otherwise.</returns>
		/// <param name="level">Level.</param>
		/// <param name="points">Points.</param>
		/// <param name="highscore">If set to <c>true</c> highscore.</param>
		static bool CalcLevelCompletionPercent(int level, int points, bool highscore)
		{	int __byteLevel = level-1;
			// completion percent value of that level reached
			_lastCompletionPercent = (float)points / GameProgressManager.Instance.GetTotalAvailablePointsForLevel(__byteLevel);
			// write percent if we have a percent higher than before
			if (highscore) 
			{	_percentLevelPointsGained[__byteLevel] = _lastCompletionPercent;
			}
			if (debug) { Debug.Log("Check Level " + level + " Perfect %: " + _percentLevelPointsGained[__byteLevel] + " Highest: " + highscore); }
			// check for perfection
			if (!_levelsPerfected[__byteLevel] && _percentLevelPointsGained[__byteLevel] >= 1) 
			{	_levelsPerfected[__byteLevel] = true;
				PefectLevel_Visuals(level);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Tries to unlock wheel.
		/// </summary>
		/// <returns><c>true</c>, if to unlock was tryed, <c>false</c> otherwise.</returns>
		/// <param name="wheel">Wheel.</param>
		public static bool TryToUnlockWheel(int wheel)
		{	if (debug) { Debug.Log("Try Wheel Unlock: " + wheel); }
			int __byteWheel = wheel-1; // e.g. wheel 1 = Wheel1
			// first try to unlock wheel if not already unlocked and possesses unlockability flag set to true
			if (!_wheelsUnlocked[__byteWheel] && GetWheelUnlockableState(wheel))
			{	int __currencyCost = GameProgressManager.Instance.GetWheelCost(__byteWheel);
				// A cost equal to the points left is enough, and it leaves 0 points.
				if (__currencyCost <= _gamePointsLeft)
				{	_wheelsUnlocked[__byteWheel] = true;
					int __unlockCost = GameProgressManager.Instance.GetWheelCost(__byteWheel);
					_gamePointsSpent += __unlockCost;
					_gamePointsLeft -= __unlockCost;
						if (debug) { 
							Debug.Log("Calc Currency Total: " + (_gamePointsLeft + _gamePointsSpent));
							Debug.Log("Calc Currency Spent: " + _gamePointsSpent);
							Debug.Log("Calc Currency Left: " + _gamePointsLeft); }
					UnlockWheel_Visuals(wheel);
					return true;
				}
			}				
			return false;
		}
		
		/// <summary>
		/// Tries to set wheel unlockable.
		/// </summary>
		/// <returns><c>true</c>, if set wheel unlockable was tryed, <c>false</c> otherwise.</returns>
		/// <param name="wheel">Wheel.</param>
		static bool TryToSetWheelUnlockable(int wheel)
		{	if (debug) { Debug.Log("Try Wheel Unlockable: " + wheel); }
			// wheels that get unlocked automatically are: the "first" + completable
			bool __criteria_1 = wheel == 1;
			bool __criteria_2 = GetWheelCompletedState(wheel-1);
			if (__criteria_1 || __criteria_2) 
			{	int __byteWheel = wheel-1;					// e.g. wheel 1 = Wheel1
				if (!_wheelsUnlockable[__byteWheel])
				{	_wheelsUnlockable[__byteWheel] = true;
					UnlockableWheel_Visuals(wheel);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tries to complete wheel.
		/// </summary>
		/// <returns><c>true</c>, if to complete wheel was tryed, <c>false</c> otherwise.</returns>
		/// <param name="wheel">Wheel.</param>
		static bool TryToCompleteWheel(int wheel)
		{	if (debug) { Debug.Log("Try Wheel Complete: " + wheel); }
			bool __criteria = true;
			int __byteWheel = wheel-1;
			if (!_wheelsCompleted[__byteWheel])
			{	int __wheelFirstLevel = (wheel-1)*LEVELS_PER_WHEEL+1;
				for (int __cnt =__wheelFirstLevel; __cnt<(__wheelFirstLevel+LEVELS_PER_WHEEL); __cnt++) 
				{	if (!GetLevelCompleteState(__cnt)) { __criteria = false; }}
				if (__criteria)
				{	_wheelsCompleted[__byteWheel] = true;
					CompleteWheel_Visuals(wheel);
				}
			}
			// now check for perfected wheel
			if (__criteria && !_wheelsPerfected[__byteWheel]) { CalcWheelCompletionPercent(wheel); } 
			return __criteria;
		}
		
		/// <summary>
		/// Calcs the wheel completion percent.
		/// </summary>
		/// <returns><c>true</c>, if wheel completion percent was calced, <c>false</c> otherwise.</returns>
		/// <param name="wheel">Wheel.</param>
		static bool CalcWheelCompletionPercent(int wheel)
		{	if (debug) { Debug.Log("Check Wheel Perfect %: " + wheel); }
			int __byteWheel = wheel-1;
			if (!_wheelsPerfected[__byteWheel])
			{	bool __criteria = true;
				int __firstWheelLevel = (wheel-1)*LEVELS_PER_WHEEL+1;
				for (int i=__firstWheelLevel; i<(__firstWheelLevel+LEVELS_PER_WHEEL); i++) 
				{	if (!GetLevelPerfectedState(i)) { __criteria = false; }}
				if (__criteria)
				{	_wheelsPerfected[__byteWheel] = true;
					PerfectWheel_Visuals(wheel);
					return true;
				}
			}				
			return false;
		}
		#endregion




		#region GAME VISUAL EVENT HANDLERS
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		public static void Initialize_Visuals(bool leavingLevel) 
		{	if (debug) { Debug.Log("Init Data GUI"); }
			if (InitializeDataGuiEvent != null) { InitializeDataGuiEvent(leavingLevel);	}
		}
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void GainPoints_Visuals(int level, int pointsMax, int pointsCurrent, int pointsBonus) 
		{	if (debug) { Debug.Log("Lv_" + level + " Gain Points: " + pointsCurrent + " of " + GameProgressManager.Instance.GetTotalAvailablePointsForLevel(level-1))
					   ; Debug.Log("Lv_" + level + " Gain Bonus: " + pointsBonus); }
			if (PointGainEvent != null) { PointGainEvent(level,pointsMax,pointsCurrent,pointsBonus); }
		}
		
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void CompleteLevel_Visuals(int level) 
		{	if (debug) { Debug.Log("Completed Level: " + level); }
			if (CompleteLevelEvent != null) { CompleteLevelEvent(level); }
		}
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void PefectLevel_Visuals(int level) 
		{	if (debug) { Debug.Log("Perfected Level: " + level); }
			if (PerfectLevelEvent != null) { PerfectLevelEvent(level); }
		}
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void UnlockableWheel_Visuals(int wheel) 
		{	if (debug) { Debug.Log("Set Unlockable Wheel: " + wheel); }
			if (UnlockableWheelEvent != null) { UnlockableWheelEvent(wheel); }
		}

		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void UnlockWheel_Visuals(int wheel) 
		{	if (debug) { Debug.Log("Unlocked Wheel: " + wheel); }
			if (UnlockedWheelEvent != null) { UnlockedWheelEvent(wheel); }
		}
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void CompleteWheel_Visuals(int wheel) 
		{	if (debug) { Debug.Log("Completed Wheel: " + wheel); }
			if (CompleteWheelEvent != null) { CompleteWheelEvent(wheel); }
		}
		
		/// <initialize visuals of the gui> broadcast event for the gui's button and positioning initialization 
		/// corresponding handlers have to be registered beforehand. do that in the gui element's SRart() method
		/// </initialize>
		static void PerfectWheel_Visuals(int wheel) 
		{	if (debug) { Debug.Log("Perfected Wheel: " + wheel); }

			// signal the wheel song completion to the level manager to set a flag to play the special after level sound loop
			LevelManager.JustPerfectedWheel = wheel;

			if (PerfectWheelEvent != null) { PerfectWheelEvent(wheel); }
		}
		#endregion
	}
}

/*
 * Holds a global tutorials switch and writes it through to the per-tutorial flags in
 * GameProgressData, notifying listeners through tutorialsSwitchEvent. ToggleTutorials and
 * ResetTutorials set all five flags from _tutorialsOn and raise the event; ToogleTutorials
 * switches off a single tutorial type or switches all on, without raising the event.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
public static class TutorialManager {
	public static event SwitchTutorialsHandler tutorialsSwitchEvent;
		
	private static bool _enteredFromPause;

	public static bool TutorialOn
	{
		get{ return _tutorialsOn; }
		set{ _tutorialsOn = value; }
	}


	public static bool EnteredFromPause
	{
		get{ return _enteredFromPause; }
		set{ _enteredFromPause = value; }
	}


	/// <summary>
	/// Starts true on each run and is not read back from GameProgressData here.
	/// </summary>
	private static bool _tutorialsOn = true;

	public static void RegisterForTutorialsEvent(SwitchTutorialsHandler handler)
	{
		tutorialsSwitchEvent += handler;
	}
	
	public static void UnregisterFromTutorialsEvents(SwitchTutorialsHandler handler)
	{
		tutorialsSwitchEvent -= handler;
	}

	public static void ResetTutorials()
	{
		_tutorialsOn = true;
		
		GameProgressData.TutorialGlobal = _tutorialsOn;
		GameProgressData.TutorialHopter = _tutorialsOn;
		GameProgressData.TutorialJumper = _tutorialsOn;
		GameProgressData.TutorialFloater = _tutorialsOn;
		GameProgressData.TutorialRunner = _tutorialsOn;
		
		if(null!=tutorialsSwitchEvent)
		{
			tutorialsSwitchEvent(_tutorialsOn);
		}
	}

	public static void ToogleTutorials(bool on, TutorialType tutorialType)
	{
		// Turning one type off leaves _tutorialsOn and TutorialGlobal untouched; a type without a
		// case changes nothing.
		if(!on)
		{
			switch(tutorialType)
			{
				case TutorialType.Floater:
				{
					GameProgressData.TutorialFloater = false;
					break;
				}

				case TutorialType.Hopter:
				{
					GameProgressData.TutorialHopter = false;
					break;
				}
				case TutorialType.Jumper:
				{
					GameProgressData.TutorialJumper = false;
					break;
				}
				case TutorialType.Runner:
				{
					GameProgressData.TutorialRunner = false;
					break;
				}

			}


		}
		else
		{
			_tutorialsOn = true;
			
			GameProgressData.TutorialGlobal = true;
			GameProgressData.TutorialFloater = true;
			GameProgressData.TutorialHopter = true;
			GameProgressData.TutorialJumper = true;
			GameProgressData.TutorialRunner = true;

		}
	}	

	public static void ToggleTutorials()
	{
		// Each call flips the stored switch and forces all five flags to match it, so earlier
		// per-type settings are overwritten.
		_tutorialsOn = !_tutorialsOn;
		
		GameProgressData.TutorialGlobal = _tutorialsOn;
		GameProgressData.TutorialHopter = _tutorialsOn;
		GameProgressData.TutorialJumper = _tutorialsOn;
		GameProgressData.TutorialFloater = _tutorialsOn;
		GameProgressData.TutorialRunner = _tutorialsOn;
		
		if(null!=tutorialsSwitchEvent)
		{
			tutorialsSwitchEvent(_tutorialsOn);
		}
	}

}
}

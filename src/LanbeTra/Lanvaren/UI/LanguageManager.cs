/*
 * Keeps the current language as static state and passes it to registered handlers. SetLanguage
 * only stores it, and ResetLanguage sends the stored value again unchanged. SetNextLanguage steps
 * to the next value, saves it to GameProgressData and notifies the handlers.
 */
using UnityEngine;

namespace LanbeTra.Lanvaren.UI
{
    public static class LanguageManager
    {
		private static Language _currentLanguage;
		public static Language CurrentLanguage
		{
			set { _currentLanguage = value; }
		}

		public static event SwitchLanguageHandler languageSwitchEvent;
		public static void RegisterForLanguageEvent(SwitchLanguageHandler handler)
		{
			languageSwitchEvent += handler;
		}
		public static void UnregisterFromLanguageEvent(SwitchLanguageHandler handler)
		{
			languageSwitchEvent -= handler;
		}

		public static void ResetLanguage()
		{
			if (languageSwitchEvent != null)
			{
				languageSwitchEvent(_currentLanguage);
			}
		}

		public static void SetLanguage(Language language)
		{	
			_currentLanguage = language;
		}
		public static void SetNextLanguage()
		{
			// Switch to next language
			_currentLanguage++;

			// Check out of potential index range
			if (_currentLanguage > Language.ITA)
			{
				// Past ITA the value wraps back to ENG, so repeated calls cycle through every
				// value from ENG to ITA.
				_currentLanguage = Language.ENG;
			}
			else if (_currentLanguage < Language.ENG)
			{
				_currentLanguage = Language.ITA;
			}

			GameProgressData.GameLanguage = _currentLanguage;
			
			if (languageSwitchEvent != null)
			{
				languageSwitchEvent(_currentLanguage);
			}
		}
    }
}

/*
 * Holds process-wide settings as static fields that any code can read or write.
 * BuildPortManager.InitialSetup overwrites the platform fields, and SwitchSoundState toggles
 * sound.
 */
using UnityEngine;

namespace LanbeTra.GameKit {
    // Static variables for global use
	public static class GameSettings {
		// Static Game Settings  from Options
		public static Language language;
		public static bool saveFrameTV;
		 
		public static OSPlatform osPlatform = OSPlatform.Android;
		public static HardwarePlatform hardwarePlatform = HardwarePlatform.Mobile;
		public static DistributionPlatfrom distributionPlatfrom = DistributionPlatfrom.GooglePlayStore;
		public static OverrideResolution overrideResolution;
        public static InputTypeCombinations availableInputs = InputTypeCombinations.Mouse_Keyboard_Controller;
        public static InputType inputType = InputType.Mouse;

		public static bool usesAchievements;
		public static bool usesLeaderboards;
		public static bool usesCloudSync;
		
		public static bool soundOn = true;
		public static bool musicOn = true;
		public static bool soundFXOn = true;
		public static float soundVolume = 1f;
		public static float musicVolume = 1f;
		public static float soundFXVolume = 1f;

		public static GraphicsQuality graphicsQuality = GraphicsQuality.Medium;


		/// <summary>
		/// Flips soundOn and sets the global AudioListener.volume to 0 or 1 to match, then returns
		/// the new state. The volume fields above are not consulted, so turning sound back on
		/// always sets full volume.
		/// </summary>
		public static bool SwitchSoundState(){
			soundOn = !soundOn;
			if (!soundOn){ 
				AudioListener.volume = 0;
			}
			else {
				AudioListener.volume = 1;
			}
			return soundOn;
		}
	}
}

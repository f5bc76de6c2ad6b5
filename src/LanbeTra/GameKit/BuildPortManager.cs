/*
 * Copies the platform choices set on this component into the static GameSettings and picks the
 * available input types from the hardware platform. GameStateManager.Awake calls InitialSetup on
 * the same GameObject.
 */
using UnityEngine;
using System;

namespace LanbeTra.GameKit {
	public class BuildPortManager : MonoBehaviour {
	    public OverrideResolution overrideResolution;
		public OSPlatform osPlatform = OSPlatform.Android;
		public HardwarePlatform hardwarePlatform = HardwarePlatform.Mobile;
		public DistributionPlatfrom distributionPlatfrom = DistributionPlatfrom.GooglePlayStore;

	    public void InitialSetup() {
            GameSettings.osPlatform = this.osPlatform;
            GameSettings.hardwarePlatform = this.hardwarePlatform;
            GameSettings.distributionPlatfrom = this.distributionPlatfrom;
		    GameSettings.overrideResolution = this.overrideResolution;

            // Consoles get controller only, and touch devices get touchscreen plus controller.
            // Desktop gets mouse, keyboard and controller. Any other value leaves availableInputs
            // as it was, which by default is Mouse_Keyboard_Controller.
            switch (this.hardwarePlatform) {
            case HardwarePlatform.Console:
            case HardwarePlatform.MobileConsole:
                GameSettings.availableInputs = InputTypeCombinations.Only_Controller;
                break;
            case HardwarePlatform.Embedded:
            case HardwarePlatform.Mobile:
            case HardwarePlatform.Tablet:
            case HardwarePlatform.Phone:
                GameSettings.availableInputs = InputTypeCombinations.TouchScreen_Controller;
                break;
            case HardwarePlatform.Desktop:
                GameSettings.availableInputs = InputTypeCombinations.Mouse_Keyboard_Controller;
                break;
            default:
                break;
            }
        }
	}
}

using UnityEngine;
using System;

namespace LanbeTra.ControlFreak {
	/// <summary>
	/// Control Freak's access point.
	/// </summary>
	public static class ControlFreak {

		//----------------------------------------
		// Constants
		//----------------------------------------

		private const int playersMax = 10;

		//----------------------------------------
		// Settings
		//----------------------------------------

		internal static WindowsVersion windowsVersion = WindowsVersion.Win8;
		internal static AndroidVersion androidVersion;
		internal static AndroidBTHD selectedAndroidBTHD = AndroidBTHD.MogaProB;

		private static ControllerPlatform platform;

		private static float plugCheckInterval = 3.0f;
		private static bool scanContinuously = true;

		private static float deadzoneRadius = 0.25f;
		private static float triggerThreshold = 0.1f;

		private static DeadzoneType deadzoneType = DeadzoneType.CircularClip;

		//----------------------------------------
		// Private Variables
		//----------------------------------------

		private static float lastPlugCheckTime = -1.0f;

		private static string[] controllerNames;
		private static ControllerMapType[] mapTypes;
		private static Map_CommonController[] playerControllers;
		private static int controllerCount = 0;

		//----------------------------------------
		// Functions
		//----------------------------------------

		/// <summary>
		/// Sets up the player slots and applies the default platform parameters.
		/// </summary>
		static ControlFreak() {
			// Player slots are fixed at playersMax.
			playerControllers = new Map_CommonController[playersMax];
			mapTypes = new ControllerMapType[playersMax];
			for (int count=0; count<playersMax; count++) {mapTypes[count] = ControllerMapType.None;}

			// The defaults are Win8, the default AndroidVersion and MogaProB for Bluetooth HID
			// pads.
			SetPlatformParameters(windowsVersion, androidVersion, selectedAndroidBTHD);
		}

		/// <summary>
		/// Sets up Control Freak with the target platform's specific parameters. This must
		/// be done to access the appropriate controller inputs.
		/// </summary>
		public static void SetPlatformParameters(WindowsVersion windows, AndroidVersion android, AndroidBTHD androidBTHD) {
			windowsVersion = windows;
			androidVersion = android;
			selectedAndroidBTHD = androidBTHD;

			// Application.platform is read on each call. Runtime platforms not listed leave
			// platform at its previous value.
			switch (Application.platform) {
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					platform = ControllerPlatform.MacOS;
					break;
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.WindowsPlayer:
					// WindowsVersion values other than Win7 and Win8 leave platform unchanged. The
					// same holds for unlisted AndroidVersion values below.
					switch (windowsVersion) {
						case WindowsVersion.Win7:
							platform = ControllerPlatform.Windows7;
							break;
						case WindowsVersion.Win8:
							platform = ControllerPlatform.Windows8;
							break;
					}
					break;
				case RuntimePlatform.Android:
					switch (androidVersion) {
						case AndroidVersion.Google:
							platform = ControllerPlatform.Android;
							break;
						case AndroidVersion.Ouya:
							platform = ControllerPlatform.Ouya;
							break;
						case AndroidVersion.GameStick:
							platform = ControllerPlatform.GameStick;
							break;
					}
					break;
				case RuntimePlatform.IPhonePlayer:
					platform = ControllerPlatform.iOS;
					break;
			}
		}

		/// <summary>
		/// Sets whether controller scanning is done continuously (default=true) or on-demand.
		/// </summary>
		public static void SetContinuousScanning(bool active) {
			// When this is false, maps are not scanned by UpdateControllers.
			scanContinuously = active;
		}

		/// <summary>
		/// Sets how frequently Control Freak checks if a different controller is plugged in or
		/// unplugged. This does not scanned any controller inputs, just whether it's connected
		/// or disconnected.
		/// </summary>
		public static void SetPlugCheckInterval(float seconds) {
			// The value is used as given. At 0, a plug check runs on every frame where Time.time
			// has advanced.
			plugCheckInterval = seconds;
		}

		/// <summary>
		/// Sets the deadzone type and its restriction (area of the deadzone). These are effected
		/// when getting joystick inputs.
		/// </summary>
		public static void SetDeadzone(DeadzoneType type, float radius) {
			deadzoneType = type;
			deadzoneRadius = radius;
		}

		/// <summary>
		/// Sets the trigger threshold. This is useful due to inherent inconsistencies from the
		/// Android bluetooth interfaces. Below this threshold, the trigger returns 0.
		/// </summary>
		public static void SetTriggerThreshold(float threshold) {
			// Only GetTrigger and maps created after this call see the new value. Existing maps
			// keep the threshold they were built with.
			triggerThreshold = threshold;
		}


		/// <summary>
		/// Updates the controller inputs. This must be called once per frame to ensure if reads controller
		/// input as being toggled.
		/// </summary>
		public static void UpdateControllers() {

			// A negative lastPlugCheckTime forces a plug check on the first call, because
			// Time.time starts at 0 and 0 minus -1 would not exceed the default 3 second interval.
			// After that a check runs only once the interval has passed.
			if (Time.time - lastPlugCheckTime > plugCheckInterval || lastPlugCheckTime < 0.0f) {
				lastPlugCheckTime = Time.time;

				controllerNames = Input.GetJoystickNames();
				controllerCount = controllerNames.Length;

				if (controllerNames != null) {
					//----- For Each Plugged In Controller
					for (int playerCount=0; playerCount<controllerCount;++playerCount) {
						// Player slots follow the order of Input.GetJoystickNames(), so slot 0 is
						// whichever joystick Unity lists first. findMapType also writes
						// mapTypes[playerCount] itself, so this assignment stores the same value
						// again.
						mapTypes[playerCount] = findMapType(playerCount, controllerNames[playerCount]);

						// A slot keeps its existing map unless it is empty or
						// CompareControllerType rejects the newly found type, so the map's state
						// survives routine plug checks. Input axes are reset only when a map is
						// created.
						if (playerControllers[playerCount] == null) {
							playerControllers[playerCount] = CreateControllerMap(mapTypes[playerCount], playerCount);
							// clear ghosted zero presses upon reassigning a controller mapping:
							if (playerControllers[playerCount] != null) { Input.ResetInputAxes(); }
						} else if (!playerControllers[playerCount].CompareControllerType(mapTypes[playerCount])) {
							playerControllers[playerCount] = CreateControllerMap(mapTypes[playerCount], playerCount);
							// clear ghosted zero presses upon reassigning a controller mapping:
							Input.ResetInputAxes();
						}
					}
					
					//----- Remaining controllers, clear their mapping
					for (int playerCount=controllerCount; playerCount<playersMax;++playerCount) {
						// Slots past the current count are marked None, but their maps are kept. A
						// later controller of the same type in that slot reuses its map, and
						// queries skip these slots because they check against controllerCount.
						mapTypes[playerCount] = ControllerMapType.None;
					}
					
				} else {
					//----- No controllers plugged in, null out any previous players
					controllerCount = 0;
					for (int playerCount=0; playerCount<playersMax;++playerCount) {
						mapTypes[playerCount] = ControllerMapType.None;
						playerControllers[playerCount] = null;
					}
				}
			}

			// scan every mapped controller when scanning continuously:
			if (scanContinuously && controllerCount > 0) {
				// With continuous scanning off, UpdateControllers only refreshes plug state and
				// never scans the maps.
				for (int controller=0;controller<controllerCount; controller++) {
					if (playerControllers[controller] != null) {
						playerControllers[controller].ScanController();
					}
				}
			}
		}

		/// <summary>
		/// Render all mapped controllers' inputs as 0. This "clears" the inputs to prevent
		/// erroneous up/down events across scene loads.
		/// </summary>
		public static void ResetInput() {

			// Unity's axes are cleared first, then each map's own cache. Slots past
			// controllerCount are included, so kept maps also start clean.
			Input.ResetInputAxes();

			// clear input from all the controller maps:
			for (int player=0; player<playerControllers.Length; player++) {
				if (playerControllers[player]!=null) { playerControllers[player].ResetControllerCache(); }
			}

		}

		//------------------------------
		//----- Map Controllers
		//------------------------------

		private static ControllerMapType findMapType(int index, string controllerName) {
			switch (platform) {
				case ControllerPlatform.Android:
					// Matching is on the upper-cased name, so every case label must be written in
					// upper case.
					switch (controllerName.ToUpper()) {
						// These Bluetooth HID names do not identify the pad, so the map comes from
						// selectedAndroidBTHD. Any value other than the two handled here falls
						// through to Unknown.
						case "BT HD":
						case "BROADCOM BLUETOOTH HID": // 1st/2nd Gen
							switch (selectedAndroidBTHD) {
								case AndroidBTHD.MogaProB: mapTypes[index] = ControllerMapType.ANDROID_MogaProB; return ControllerMapType.ANDROID_MogaProB;
								case AndroidBTHD.OuyaController: mapTypes[index] = ControllerMapType.ANDROID_Ouya; return ControllerMapType.ANDROID_Ouya;
							}
							break; // end-of: bluetooth HD
						case "SAMSUNG GAME PAD EI-GP20": mapTypes[index] = ControllerMapType.ANDROID_SamsungGamePad; return ControllerMapType.ANDROID_SamsungGamePad;

							//----- nVidia Shield
						case "NVIDIA CORPORATION NVIDIA CONTROLLER V01.01":
						case "NVIDIA CORPORATION NVIDIA CONTROLLER V01.02":
						case "NVIDIA CORPORATION NVIDIA CONTROLLER V01.03": mapTypes[index] = ControllerMapType.ANDROID_Shield; return ControllerMapType.ANDROID_Shield;

						case "UNKNOWN MOGA PRO HID":
						case "MOGA PRO HID": mapTypes[index] = ControllerMapType.ANDROID_MogaProB; return ControllerMapType.ANDROID_MogaProB;
						case "OUYA GAME CONTROLLER": mapTypes[index] = ControllerMapType.ANDROID_Ouya; return ControllerMapType.ANDROID_Ouya;

						case "XBOX 360 WIRELESS RECEIVER":
						case "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)":
						case "MICROSOFT WIRELESS 360 CONTROLLER": mapTypes[index] = ControllerMapType.ANDROID_XBox360w; return ControllerMapType.ANDROID_XBox360w;

						case "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)":
						case "CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)":
						case "MICROSOFT X-BOX 360 PAD":
						case "CONTROLLER (XBOX 360 FOR WINDOWS)":
						case "CONTROLLER (XBOX360 GAMEPAD)":
						case "XBOX 360 FOR WINDOWS (CONTROLLER)": mapTypes[index] = ControllerMapType.ANDROID_XBox360; return ControllerMapType.ANDROID_XBox360;

					}
					break;
				case ControllerPlatform.Ouya:
					switch (controllerName.ToUpper()) {
						case "OUYA GAME CONTROLLER": mapTypes[index] = ControllerMapType.OUYA_Ouya; return ControllerMapType.OUYA_Ouya;
						// On this platform an empty joystick name is treated as a PS3 controller.
						case "": case "SONY PLAYSTATION(R)3 CONTROLLER": case "PLAYSTATION(R)3 CONTROLLER": mapTypes[index] = ControllerMapType.OUYA_Ps3; return ControllerMapType.OUYA_Ps3;

						case "XBOX 360 WIRELESS RECEIVER":
						case "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)":
						case "MICROSOFT WIRELESS 360 CONTROLLER": mapTypes[index] = ControllerMapType.OUYA_XBox360w; return ControllerMapType.OUYA_XBox360w;

						case "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)":
						case "CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)":
						case "MICROSOFT X-BOX 360 PAD":
						case "CONTROLLER (XBOX 360 FOR WINDOWS)":
						case "CONTROLLER (XBOX360 GAMEPAD)":
						case "XBOX 360 FOR WINDOWS (CONTROLLER)": mapTypes[index] = ControllerMapType.OUYA_XBox360;return ControllerMapType.OUYA_XBox360;

						case "UNKNOWN MOGA PRO HID":
						case "MOGA PRO HID": mapTypes[index] = ControllerMapType.OUYA_MogaProB; return ControllerMapType.OUYA_MogaProB;
					}
					break;
				case ControllerPlatform.GameStick:
					switch (controllerName.ToUpper()) {
						case "GAMESTICK CONTROLLER 1":
						case "GAMESTICK CONTROLLER 2":
						case "GAMESTICK CONTROLLER 3":
						case "GAMESTICK CONTROLLER 4":
						case "BERWAY TECH LTD GAMESTICK CONTROLLER": mapTypes[index]=ControllerMapType.GSTICK_GameStick; return ControllerMapType.GSTICK_GameStick;
					}
					break;
				case ControllerPlatform.Windows7:
					switch (controllerName.ToUpper()) {
						case "XBOX 360 WIRELESS RECEIVER":
						case "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)":
						case "MICROSOFT WIRELESS 360 CONTROLLER": mapTypes[index] = ControllerMapType.WIN7_XBox360w; return ControllerMapType.WIN7_XBox360w;

						case "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)":
						case "CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)":
						case "MICROSOFT X-BOX 360 PAD":
						case "CONTROLLER (XBOX 360 FOR WINDOWS)":
						case "CONTROLLER (XBOX360 GAMEPAD)":
						case "XBOX 360 FOR WINDOWS (CONTROLLER)": mapTypes[index] = ControllerMapType.WIN7_XBox360; return ControllerMapType.WIN7_XBox360;

						case "SONY PLAYSTATION(R)3 CONTROLLER": case "PLAYSTATION(R)3 CONTROLLER": mapTypes[index] = ControllerMapType.WIN7_Ps3; return ControllerMapType.WIN7_Ps3;
						case "OUYA GAME CONTROLLER": mapTypes[index] = ControllerMapType.WIN7_Ouya; return ControllerMapType.WIN7_Ouya;
						case "MOTIONINJOY VIRTUAL GAME CONTROLLER": mapTypes[index] = ControllerMapType.WIN7_MotionInJoy; return ControllerMapType.WIN7_MotionInJoy;
						case "T.FLIGHT HOTAS X": mapTypes[index] = ControllerMapType.WIN7_TMHotasX; return ControllerMapType.WIN7_TMHotasX;
					}
					break;
				case ControllerPlatform.Windows8:
					switch (controllerName.ToUpper()) {
						case "XBOX 360 WIRELESS RECEIVER":
						case "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)":
						case "MICROSOFT WIRELESS 360 CONTROLLER": mapTypes[index] = ControllerMapType.WIN8_XBox360w; return ControllerMapType.WIN8_XBox360w;

						case "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)":
						case "CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)":
						case "MICROSOFT X-BOX 360 PAD":
						case "CONTROLLER (XBOX 360 FOR WINDOWS)":
						case "CONTROLLER (XBOX360 GAMEPAD)":
						case "XBOX 360 FOR WINDOWS (CONTROLLER)": mapTypes[index] = ControllerMapType.WIN8_XBox360; return ControllerMapType.WIN8_XBox360;

						case "OUYA GAME CONTROLLER": mapTypes[index] = ControllerMapType.WIN8_Ouya; return ControllerMapType.WIN8_Ouya;
						case "SONY PLAYSTATION(R)3 CONTROLLER": case "PLAYSTATION(R)3 CONTROLLER": mapTypes[index] = ControllerMapType.WIN8_Ps3; return ControllerMapType.WIN8_Ps3;
						case "T.FLIGHT HOTAS X": mapTypes[index] = ControllerMapType.WIN8_TMHotasX; return ControllerMapType.WIN8_TMHotasX;
					}
					break;
				case ControllerPlatform.MacOS:
					switch (controllerName.ToUpper()) {
						// On macOS an empty joystick name is treated as an Xbox 360 controller.
						case "": case "AFTERGLOW WIRED USB XBOX360 CONTROLLER": case "PERFORMANCE DESIGNED PRODUCTS AFTERGLOW GAMEPAD FOR XBOX 360": mapTypes[index] = ControllerMapType.OSX_XBox360; return ControllerMapType.OSX_XBox360;
						case "©MICROSOFT CORPORATION XBOX 360 WIRED CONTROLLER": mapTypes[index] = ControllerMapType.OSX_XBox360_Yosemite; return ControllerMapType.OSX_XBox360_Yosemite;
						case "MICROSOFT WIRELESS 360 CONTROLLER": mapTypes[index] = ControllerMapType.OSX_XBox360w; return ControllerMapType.OSX_XBox360w;
						case "SONY PLAYSTATION(R)3 CONTROLLER": case "PLAYSTATION(R)3 CONTROLLER": mapTypes[index] = ControllerMapType.OSX_Ps3; return ControllerMapType.OSX_Ps3;
						case "UNKNOWN MOGA PRO HID":
						case "MOGA PRO HID": mapTypes[index] = ControllerMapType.OSX_MogaProB; return ControllerMapType.OSX_MogaProB;
					}
					break;
			}

			// Names not listed for the platform, and platforms with no table here such as iOS, get
			// Unknown.
			mapTypes[index] = ControllerMapType.Unknown;
			return ControllerMapType.Unknown;
		}

		/// <summary>
		/// Several map types share a class. The triggerThreshold current at creation is passed in,
		/// and the map keeps it.
		/// </summary>
		private static Map_CommonController CreateControllerMap(ControllerMapType mapType, int playerIndex) {
			switch (mapType) {

				case ControllerMapType.OSX_XBox360w: case ControllerMapType.OSX_XBox360: return new Map_OSX_TattieBogle(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OSX_XBox360_Yosemite: return new Map_OSX_XBox360(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OSX_Ps3: return new Map_OSX_PS3_DS(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OSX_MogaProB: return new Map_OSX_MogaProB(mapType, playerIndex, triggerThreshold);
			
				case ControllerMapType.OUYA_Ouya: return new Map_OUYA_OuyaController(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OUYA_Ps3: return new Map_OUYA_PS3_DS(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OUYA_XBox360: return new Map_OUYA_XBox360(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.OUYA_XBox360w: return new Map_OUYA_XBox360w(mapType, playerIndex, triggerThreshold);
				// OUYA_MogaProB reuses the Android Moga map class.
				case ControllerMapType.OUYA_MogaProB: return new Map_ANDROID_MogaProB(mapType, playerIndex, triggerThreshold);

				case ControllerMapType.ANDROID_MogaProB: return new Map_ANDROID_MogaProB(mapType, playerIndex, triggerThreshold);
				// One generic Ouya map serves Android, Windows 7 and Windows 8.
				case ControllerMapType.ANDROID_Ouya: return new Map_GENERIC_OuyaController(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.ANDROID_XBox360w: case ControllerMapType.ANDROID_XBox360: return new Map_ANDROID_XBox360(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.ANDROID_Shield: return new Map_ANDROID_nVidiaShield(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.ANDROID_SamsungGamePad: return new Map_ANDROID_SamsungGamePad(mapType, playerIndex, triggerThreshold);
				
				case ControllerMapType.GSTICK_GameStick: return new Map_GSTICK_GamestickController(mapType, playerIndex, triggerThreshold);

				case ControllerMapType.WIN7_XBox360w: case ControllerMapType.WIN7_XBox360: return new Map_WIN78_XBox360(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.WIN7_Ouya: return new Map_GENERIC_OuyaController(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.WIN7_TMHotasX: return new Map_WIN78_TM_HotasX(mapType, playerIndex, triggerThreshold);

				case ControllerMapType.WIN8_XBox360w: case ControllerMapType.WIN8_XBox360: return new Map_WIN78_XBox360(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.WIN8_Ouya: return new Map_GENERIC_OuyaController(mapType, playerIndex, triggerThreshold);
				case ControllerMapType.WIN8_TMHotasX: return new Map_WIN78_TM_HotasX(mapType, playerIndex, triggerThreshold);

				// The PS3 pads on Windows have no layout of their own: they get the unknown pad's.
				case ControllerMapType.WIN7_Ps3: case ControllerMapType.WIN8_Ps3: case ControllerMapType.WIN7_MotionInJoy:
				case ControllerMapType.Unknown: return new Map_UnknownController(mapType, playerIndex, triggerThreshold);
			}

			// Types with no case above, None and those findMapType never gives, get null. Callers
			// treat a null slot as having no controller.
			return null;
		}

		/// <summary>
		/// Returns if a controller is connected or not to the device.
		/// </summary>
		public static bool GetControllerConnection() {
			// This reflects the names from the last plug check, not the live device list.
			if (controllerNames==null || controllerNames.Length==0) { return false; }
			return true;
		}

		/// <summary>
		/// Gets the name of the connected controller from Unity.
		/// </summary>
		public static string GetControllerName(Player player) {
			// Player values are one higher than slot indices.
			int playerIndex = (int)player-1;
			if (controllerNames == null || playerIndex >= controllerCount) {return "No controller found!";}
			return controllerNames[playerIndex];
		}

		/// <summary>
		/// Gets the controller type as formatted in Control Freak.
		/// </summary>
		public static ControllerMapType GetControllerType(Player player) {
			int playerIndex = (int)player-1;
			// This returns None only when no controllers are counted at all. A slot past the count
			// also reads None, because the plug check clears it.
			if (controllerCount == 0) { return ControllerMapType.None; }
			return mapTypes[playerIndex];
		}

		//------------------------------
		// Default Mappings
		//------------------------------

		/// <summary>
		/// Gets the default horizontal axis "name" to put in virtual input mapping.
		/// </summary>
		public static string GetIdentifierAxisHorizontal() {
			// The default identifiers always come from the first slot. They are null when no
			// controller is counted there.
			if (0 < controllerCount && playerControllers[0] != null) { return playerControllers[0].AxisHorizontal; }
			return null;
		}

		/// <summary>
		/// Gets the default vertical axis "name" to put in virtual input mapping.
		/// </summary>
		public static string GetIdentifierAxisVertical() {
			if (0 < controllerCount && playerControllers[0] != null) { return playerControllers[0].AxisVertical; }
			return null;
		}

		/// <summary>
		/// Gets the default confirm button "name" to puit in virtual input mapping.
		/// </summary>
		public static string GetIdentifierButtonConfirm() {
			if (0 < controllerCount && playerControllers[0] != null) { return playerControllers[0].ButtonConfirm; }
			return null;
		}

		/// <summary>
		/// Gets the default cancel button "name" to put in virtual input mapping.
		/// </summary>
		public static string GetIdentifierButtonCancel() {
			if (0 < controllerCount && playerControllers[0] != null) { return playerControllers[0].ButtonCancel; }
			return null;
		}

		//------------------------------
		// Data Parsing
		//------------------------------

		/// <summary>
		/// Axis methods. Returns the suppled enumerated axis.
		/// </summary>
		/// <returns>The axis.</returns>
		/// <param name="axis">Axis.</param>
		public static float GetAxis(ControllerAxis axis, Player player) {
			int playerIndex = (int)player-1;
            if (playerIndex >= 0 && playerIndex < controllerCount && playerControllers[playerIndex] != null)
                return playerControllers[playerIndex].GetAxis(axis);
			// With no controller for the player, every axis reads centred.
			return 0;
		}

		/// <summary>
		/// Button methods. Returns the suppled enumerated button.
		/// </summary>
		/// <returns><c>true</c>, if button was pressed, <c>false</c> otherwise.</returns>
		/// <param name="button">Button.</param>
		public static bool GetButton(ControllerButton button, Player player) {
			int playerIndex = (int)player-1;
            if (playerIndex >= 0 && playerIndex < controllerCount && playerControllers[playerIndex] != null)
                return playerControllers[playerIndex].GetButton(button, ButtonAction.Pressed);
			return false;
		}

		/// <summary>
		/// Gets the button down.
		/// </summary>
		/// <returns><c>true</c>, if button down, <c>false</c> otherwise.</returns>
		public static bool GetButtonDown(ControllerButton button, Player player) {
			int playerIndex = (int)player-1;
            if (playerIndex >= 0 && playerIndex < controllerCount && playerControllers[playerIndex] != null)
                return playerControllers[playerIndex].GetButton(button, ButtonAction.DownFrame);
			return false;
		}

		/// <summary>
		/// Gets the button up.
		/// </summary>
		/// <returns><c>true</c>, if button up, <c>false</c> otherwise.</returns>
		public static bool GetButtonUp(ControllerButton button, Player player) {
			int playerIndex = (int)player-1;
            if (playerIndex >= 0 && playerIndex < controllerCount && playerControllers[playerIndex] != null)
                return playerControllers[playerIndex].GetButton(button, ButtonAction.UpFrame);
			return false;
		}

		/// <summary>
		/// Joystick axis methods. Gets the specific joystick axis.
		/// </summary>
		/// <returns>The joystick.</returns>
		public static Vector2 GetJoystick(ControllerStick joystick, Player player) {
			// deadzoneType and deadzoneRadius are read on every call, so changes apply
			// immediately.
			switch (joystick) {
				case ControllerStick.LeftStick:
					switch (deadzoneType) {
						case DeadzoneType.AxialClip: return CheckDeadzoneAxial(GetAxis(ControllerAxis.LX, player), GetAxis(ControllerAxis.LY, player), deadzoneRadius);
						case DeadzoneType.CircularClip: return CheckDeadzoneCircular(GetAxis(ControllerAxis.LX, player), GetAxis(ControllerAxis.LY, player), deadzoneRadius);
						case DeadzoneType.CircularMap: return CheckDeadzoneRescaled(GetAxis(ControllerAxis.LX, player), GetAxis(ControllerAxis.LY, player), deadzoneRadius);
					}
					break;
				case ControllerStick.RightStick:
					switch (deadzoneType) {
						case DeadzoneType.AxialClip: return CheckDeadzoneAxial(GetAxis(ControllerAxis.RX, player), GetAxis(ControllerAxis.RY, player), deadzoneRadius);
						case DeadzoneType.CircularClip: return CheckDeadzoneCircular(GetAxis(ControllerAxis.RX, player), GetAxis(ControllerAxis.RY, player), deadzoneRadius);
						case DeadzoneType.CircularMap: return CheckDeadzoneRescaled(GetAxis(ControllerAxis.RX, player), GetAxis(ControllerAxis.RY, player), deadzoneRadius);
					}
					break;
				case ControllerStick.DPad:
					switch (deadzoneType) {
						case DeadzoneType.AxialClip: return CheckDeadzoneAxial(GetAxis(ControllerAxis.DX, player), GetAxis(ControllerAxis.DY, player), deadzoneRadius);
						case DeadzoneType.CircularClip: return CheckDeadzoneCircular(GetAxis(ControllerAxis.DX, player), GetAxis(ControllerAxis.DY, player), deadzoneRadius);
						case DeadzoneType.CircularMap: Vector2 inputMapped = CheckDeadzoneRescaled(GetAxis(ControllerAxis.DX, player), GetAxis(ControllerAxis.DY, player), deadzoneRadius);
							// Rescaling can push a D-pad diagonal past 1, so both components are
							// clamped. With radius 0.25, (1, 1) has magnitude 1.414 and scales by
							// 1.164/1.061 = 1.098, giving 1.098 on each axis before the clamp.
							// Stick results are not clamped.
							if (inputMapped.x > 1) {inputMapped.x = 1;} else if (inputMapped.x < -1) {inputMapped.x = -1;}
							if (inputMapped.y > 1) {inputMapped.y = 1;} else if (inputMapped.y < -1) {inputMapped.y = -1;}
							return inputMapped;
					}
					break;
			}	

			return Vector2.zero;
		}

		/// <summary>
		/// Gets the angle of a joystick in degrees.
		/// </summary>
		public static float GetJoystickAngle(ControllerStick joystick, Player player) {
			return CalculateJoystickAngle(GetJoystick(joystick, player));
		}

		/// <summary>
		/// Gets the trigger.
		/// </summary>
		public static float GetTrigger(ControllerTrigger trigger, Player player) {
			float value;

			switch (trigger) {
				case ControllerTrigger.Left: value = GetAxis(ControllerAxis.LT, player); break;
				case ControllerTrigger.Right: value = GetAxis(ControllerAxis.RT, player); break;
				default: value = 0;	break;
			}

			// The threshold applies for every deadzone type. A value equal to the threshold
			// passes.
			if (value < triggerThreshold) { return 0; }

			switch (deadzoneType) {
				case DeadzoneType.AxialClip: return value;
				case DeadzoneType.CircularClip: return value;
				// CircularMap stretches the range above the threshold to 0..1. With threshold 0.1,
				// a raw value of 0.55 gives 0.45/0.9 = 0.5, and 1 stays 1.
				case DeadzoneType.CircularMap: return (value-triggerThreshold)/(1-triggerThreshold);
			}

			return 0;
		}
		
		//------------------------------
		// Utility
		//------------------------------

		/// <summary>
		/// Zeroes each axis whose magnitude is below the deadzone.
		/// </summary>
		public static Vector2 CheckDeadzoneAxial(float xAxis, float yAxis, float deadzone) {
			Vector2 newVec = new Vector2(xAxis, yAxis);
			
			// The comparison is strict, so an axis exactly at the deadzone value is kept.
			if (Mathf.Abs(newVec.x) < deadzone) {newVec.x = 0;}
			if (Mathf.Abs(newVec.y) < deadzone) {newVec.y = 0;}
			
			return newVec;
		}
		
		/// <summary>
		/// Zeroes the input when it lies inside the circular deadzone.
		/// </summary>
		public static Vector2 CheckDeadzoneCircular(float xAxis, float yAxis, float deadRadius) {
			Vector2 newVec = new Vector2(xAxis, yAxis);
			
			// Squared lengths are compared to avoid a square root. With radius 0.25, (0.2, 0.1)
			// gives 0.05, which is below 0.0625, so the result is zero.
			if (xAxis*xAxis + yAxis*yAxis < deadRadius*deadRadius) {
				newVec = Vector2.zero;
			}
			
			return newVec;
		}
		
		/// <summary>
		/// Zeroes the input inside the circular deadzone and rescales the rest to the full range.
		/// </summary>
		public static Vector2 CheckDeadzoneRescaled(float xAxis, float yAxis, float deadRadius) {
			Vector2 newVec = new Vector2(xAxis, yAxis);
			float oldMag = newVec.magnitude;
			
			if (oldMag < deadRadius) {return Vector2.zero;}
			// The direction is kept while the magnitude m becomes (m - r)/(1 - r). With r 0.25,
			// (0.3, 0.4) has m 0.5 and becomes magnitude 0.333, about (0.2, 0.267). Magnitude 1
			// stays 1.
			newVec *= (oldMag-deadRadius)/((1-deadRadius)*oldMag);
			
			return newVec;
		}
		
		private enum Quadrant {
			I,
			II,
			III,
			IV,
			OnXPos,
			OnXNeg,
			OnYPos,
			OnYNeg,
			Zero
		};

		/// <summary>
		/// Calculates the joystick angle in degrees (0-360), or -1 when centered.
		/// </summary>
		public static float CalculateJoystickAngle(Vector2 joystickInput) {
			Quadrant jQuad = Quadrant.I;
			// Points on an axis and the centre get their own cases, so the Atan2 branches below
			// only see strictly off-axis input.
			if (joystickInput.x < 0 && joystickInput.y > 0) {jQuad = Quadrant.II;} // Q2
			else if (joystickInput.x < 0 && joystickInput.y < 0) {jQuad = Quadrant.III;} // Q3
			else if (joystickInput.x > 0 && joystickInput.y < 0) {jQuad = Quadrant.IV;} // Q4
			//----- Q1 used as default
			else if (joystickInput.x == 0 && joystickInput.y > 0) {jQuad = Quadrant.OnYPos;}
			else if (joystickInput.x > 0 && joystickInput.y == 0) {jQuad = Quadrant.OnXPos;}
			else if (joystickInput.x == 0 && joystickInput.y < 0) {jQuad = Quadrant.OnYNeg;}
			else if (joystickInput.x < 0 && joystickInput.y == 0) {jQuad = Quadrant.OnXNeg;}
			else if (joystickInput.x == 0 && joystickInput.y == 0) {jQuad = Quadrant.Zero;}
			
			float jAngle = 0;
			switch (jQuad) {
				// Atan2 already returns 0 to 180 degrees for the upper half.
				case Quadrant.I: jAngle = (Mathf.Atan2(joystickInput.y, joystickInput.x)*Mathf.Rad2Deg); break;
				case Quadrant.II: jAngle = (Mathf.Atan2(joystickInput.y, joystickInput.x)*Mathf.Rad2Deg); break;
				// Atan2 returns negative angles for the lower half, so 360 is added. For example,
				// (1, -1) gives -45, which becomes 315. Results stay in the range 0 to under 360.
				case Quadrant.III: jAngle = (Mathf.Atan2(joystickInput.y, joystickInput.x)*Mathf.Rad2Deg)+360; break;
				case Quadrant.IV: jAngle = (Mathf.Atan2(joystickInput.y, joystickInput.x)*Mathf.Rad2Deg)+360; break;
				case Quadrant.OnXPos: jAngle = 0; break;
				case Quadrant.OnXNeg: jAngle = 180; break;
				case Quadrant.OnYPos: jAngle = 90; break;
				case Quadrant.OnYNeg: jAngle = 270; break;
				// The centred stick returns -1, a value outside the valid angle range.
				case Quadrant.Zero: jAngle = -1; break;
			}
			
			return jAngle;
		}
	}
}

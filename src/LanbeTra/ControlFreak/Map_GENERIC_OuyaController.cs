/*
 * Fills the shared mapping fields of Map_CommonController with one fixed controller layout for one
 * player. The private fields hold the layout as raw axis and button indices. The constructor
 * stores the map type and trigger threshold, then calls MapController once. MapController turns
 * each index into either an axis name such as "Joy1 Axis 2" or a joystick KeyCode, and copies the
 * invert, range, d-pad and trigger settings across as they are. A negative button index makes
 * MapController skip that button, so its base field is not assigned.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak
{

	public class Map_GENERIC_OuyaController : Map_CommonController
	{
		/// <summary>
		/// These are layout indices, where -1 marks an absent input. MapController checks each
		/// button for &gt;= 0, but it formats the four stick axes without any such check.
		/// </summary>
		private bool invertLY = true;//Default controller layout properties
		private int axis_LX = 1, axis_LY = 2;
		private bool rangeLT = true;
		private int axis_RX = -1, axis_RY = -1;
		private int axis_LT = 3, axis_RT = 5;
		private bool invertLX, invertRX, invertRY;
		private int axis_DX = -1, axis_DY = -1;
		private bool invertDX, invertDY;
		private bool rangeRT = true;
		private int button_DU = 6, button_DD = 7, button_DL = 11, button_DR = 10;
		private int button_LT = 12, button_RT = 8;
		private int button_START = -1, button_SEL = -1, button_SYS = 9;
		private int button_A;
		private int button_X = 1;
		private int button_Y = 13, button_B = 2;
		private int button_LB = 3, button_RB = 14;
		private int button_L3 = 4, button_R3 = 5;
		/// <summary>
		/// With a Button d-pad, MapController skips axis_DX and axis_DY and takes the d-pad from
		/// button_DU to button_DR instead.
		/// </summary>
		private DPadType dPadType = DPadType.Button;
		private TriggerType triggerType;
		private bool invertRZ;
		private bool hasAxisRZ;
		private int axis_RZ = -1;

	
		/// <summary>
		/// Field initializers have already run when this body executes, so MapController reads the
		/// layout defaults above. It is called once, after controllerType and triggerThreshold are
		/// stored.
		/// </summary>
		public Map_GENERIC_OuyaController (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
		{
			this.controllerType = controllerType;
			this.triggerThreshold = triggerThreshold;
			MapController (playerIndex);
		}

	
		protected override void MapController (int playerIndex)
		{
			// Joystick numbering in these names starts at 1, so playerIndex 0 becomes Joy1.
			int player = playerIndex + 1;
			m_axis_LX = string.Format ("Joy{0} Axis {1}", player, axis_LX);
			m_axis_LY = string.Format ("Joy{0} Axis {1}", player, axis_LY);
			m_axis_RX = string.Format ("Joy{0} Axis {1}", player, axis_RX);
			m_axis_RY = string.Format ("Joy{0} Axis {1}", player, axis_RY);
			// D-pad axis names are built only for Axis or Dual pads. For a Button pad, m_axis_DX
			// and m_axis_DY are not assigned here.
			if (dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
				m_axis_DX = string.Format ("Joy{0} Axis {1}", player, axis_DX);
				m_axis_DY = string.Format ("Joy{0} Axis {1}", player, axis_DY);
			}
			// Trigger axis names are built only for the Axis, Dual and Rocker trigger types.
			if (triggerType == TriggerType.Axis || triggerType == TriggerType.Dual || triggerType == TriggerType.Rocker) {
				m_axis_LT = string.Format ("Joy{0} Axis {1}", player, axis_LT);
				m_axis_RT = string.Format ("Joy{0} Axis {1}", player, axis_RT);
			}
			if (hasAxisRZ) {
				m_axis_RZ = string.Format ("Joy{0} Axis {1}", player, axis_RZ);
			}
			m_invertLX = invertLX;
			m_invertLY = invertLY;
			m_invertRX = invertRX;
			m_invertRY = invertRY;
			m_invertRZ = invertRZ;
			m_invertDX = invertDX;
			m_invertDY = invertDY;
			m_rangeLT = rangeLT;
			m_rangeRT = rangeRT;
			m_dPadType = dPadType;
			m_triggerType = triggerType;
			m_hasAxisRZ = hasAxisRZ;
			// Unity's KeyCode enum puts JoystickButton0 at 330 and gives each joystick a block of
			// 20 buttons. So index + 330 + player * 20 lands on that joystick's button. For
			// example, button_LT 12 for player 1 gives 12 + 330 + 20 = 362.
			if (button_LT >= 0) {
				m_button_LT = (KeyCode)(button_LT + 330 + player * 20);
			}
			if (button_RT >= 0) {
				m_button_RT = (KeyCode)(button_RT + 330 + player * 20);
			}
			if (button_LB >= 0) {
				m_button_LB = (KeyCode)(button_LB + 330 + player * 20);
			}
			if (button_RB >= 0) {
				m_button_RB = (KeyCode)(button_RB + 330 + player * 20);
			}
			if (button_L3 >= 0) {
				m_button_L3 = (KeyCode)(button_L3 + 330 + player * 20);
			}
			if (button_R3 >= 0) {
				m_button_R3 = (KeyCode)(button_R3 + 330 + player * 20);
			}
			// A also sets the confirm input as a button name string. For player 1 that is "Joy1
			// Button 0", alongside KeyCode 350.
			if (button_A >= 0) {
				m_button_A = (KeyCode)(button_A + 330 + player * 20);
				m_buttonConfirm = string.Format ("Joy{0} Button {1}", player, button_A);
			}
			// B likewise sets the cancel input, giving "Joy1 Button 2" for player 1.
			if (button_B >= 0) {
				m_button_B = (KeyCode)(button_B + 330 + player * 20);
				m_buttonCancel = string.Format ("Joy{0} Button {1}", player, button_B);
			}
			if (button_X >= 0) {
				m_button_X = (KeyCode)(button_X + 330 + player * 20);
			}
			if (button_Y >= 0) {
				m_button_Y = (KeyCode)(button_Y + 330 + player * 20);
			}
			if (button_DU >= 0) {
				m_button_DU = (KeyCode)(button_DU + 330 + player * 20);
			}
			if (button_DD >= 0) {
				m_button_DD = (KeyCode)(button_DD + 330 + player * 20);
			}		
			if (button_DR >= 0) {
				m_button_DR = (KeyCode)(button_DR + 330 + player * 20);
			}
			if (button_DL >= 0) {
				m_button_DL = (KeyCode)(button_DL + 330 + player * 20);
			}
			// START, SEL and SYS take indices of 20 or more as raw KeyCode values cast directly,
			// because only 0 to 19 fit in one joystick's block. Here button_SYS 9 for player 2
			// becomes 9 + 330 + 40 = 379, and START and SEL at -1 are skipped.
			if (button_START < 20 && button_START >= 0) {
				m_button_START = (KeyCode)(button_START + 330 + player * 20);
			} else if (button_START >= 0) {
				m_button_START = (KeyCode)button_START;
			}
			if (button_SEL < 20 && button_SEL >= 0) {
				m_button_SEL = (KeyCode)(button_SEL + 330 + player * 20);
			} else if (button_SEL >= 0) {
				m_button_SEL = (KeyCode)button_SEL;
			}
			if (button_SYS < 20 && button_SYS >= 0) {
				m_button_SYS = (KeyCode)(button_SYS + 330 + player * 20);
			} else if (button_SYS >= 0) {
				m_button_SYS = (KeyCode)button_SYS;
			}
		}
	}

}

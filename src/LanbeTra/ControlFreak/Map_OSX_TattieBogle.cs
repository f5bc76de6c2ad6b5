/*
 * Applies a layout with axis triggers and button d-pad to Map_CommonController's fields for one
 * player. The private fields hold the indices. The constructor records the map type and threshold,
 * then calls MapController once. MapController formats stick and trigger axes as "Joy{n} Axis {i}"
 * names and skips the d-pad axes. It turns each button index into a KeyCode in that player's
 * 20-button block. The face buttons sit at indices 16 to 19, the top of that block.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak
{
	public class Map_OSX_TattieBogle : Map_CommonController
	{
		private bool invertLY = true;//Default controller layout properties
		private int axis_LX = 1, axis_LY = 2;
		/// <summary>
		/// With rangeLT and rangeRT true, the axis triggers use their range flag, which is copied
		/// to m_rangeLT and m_rangeRT.
		/// </summary>
		private bool rangeLT = true;
		private int axis_RX = 3, axis_RY = 4;
		/// <summary>
		/// These trigger axes are formatted because triggerType is Axis, while button_LT and
		/// button_RT are -1 and skipped.
		/// </summary>
		private int axis_LT = 5, axis_RT = 6;
		/// <summary>
		/// The true initializer applies only to invertRY; invertLX and invertRX are false.
		/// </summary>
		private bool invertLX, invertRX, invertRY = true;
		private int axis_DX = -1, axis_DY = -1;
		private bool invertDX, invertDY;
		private bool rangeRT = true;
		private int button_DU = 5, button_DD = 6, button_DL = 7, button_DR = 8;
		private int button_LT = -1, button_RT = -1;
		/// <summary>
		/// All three of these indices are under 20, so each is offset into the player's joystick
		/// block.
		/// </summary>
		private int button_START = 9, button_SEL = 10, button_SYS = 15;
		private int button_L3 = 11, button_R3 = 12;
		private int button_A = 16;
		private int button_LB = 13, button_RB = 14;
		private int button_X = 18;
		/// <summary>
		/// Y 19 gives 19 + 350 = 369 for player 1, the last button of Joystick 1. An index of 20
		/// would instead reach 370, the first button of the next joystick.
		/// </summary>
		private int button_Y = 19, button_B = 17;
		private DPadType dPadType = DPadType.Button;
		private TriggerType triggerType = TriggerType.Axis;
		private bool invertRZ;
		private bool hasAxisRZ;
		private int axis_RZ = -1;

	
		/// <summary>
		/// Initializers run before this body, so MapController reads this layout. It is called
		/// once.
		/// </summary>
		public Map_OSX_TattieBogle (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
		{
			this.controllerType = controllerType;
			this.triggerThreshold = triggerThreshold;
			MapController (playerIndex);
		}

	
		protected override void MapController (int playerIndex)
		{
			// Joystick numbering starts at 1, so playerIndex 0 becomes Joy1.
			int player = playerIndex + 1;
			m_axis_LX = string.Format ("Joy{0} Axis {1}", player, axis_LX);
			m_axis_LY = string.Format ("Joy{0} Axis {1}", player, axis_LY);
			m_axis_RX = string.Format ("Joy{0} Axis {1}", player, axis_RX);
			m_axis_RY = string.Format ("Joy{0} Axis {1}", player, axis_RY);
			if (dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
				m_axis_DX = string.Format ("Joy{0} Axis {1}", player, axis_DX);
				m_axis_DY = string.Format ("Joy{0} Axis {1}", player, axis_DY);
			}
			// For an Axis trigger type, player 1 gets "Joy1 Axis 5" and "Joy1 Axis 6".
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
			if (button_A >= 0) {
				m_button_A = (KeyCode)(button_A + 330 + player * 20);
				m_buttonConfirm = string.Format ("Joy{0} Button {1}", player, button_A);
			}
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
			// For player 1, the d-pad buttons 5 to 8 map to 355 to 358.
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
			// For player 1, SYS 15 gives 365. START 9 and SEL 10 give 359 and 360.
			if (button_SYS < 20 && button_SYS >= 0) {
				m_button_SYS = (KeyCode)(button_SYS + 330 + player * 20);
			} else if (button_SYS >= 0) {
				m_button_SYS = (KeyCode)button_SYS;
			}
		}
	}

}

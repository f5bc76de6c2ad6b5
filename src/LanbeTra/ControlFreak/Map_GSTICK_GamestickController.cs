/*
 * Applies one controller layout to a player's slots in Map_CommonController: sticks and d-pad on
 * axes, no trigger inputs, and a mix of joystick and raw key buttons. The private fields hold the
 * layout indices. The constructor records the map type and threshold, then runs MapController once
 * to turn those indices into axis name strings and KeyCodes. Inputs set to -1, such as the d-pad
 * buttons and triggers, are not assigned by MapController, so their base fields are not set here.
 * SEL and SYS use values of 20 or more, which MapController treats as raw KeyCodes instead of
 * joystick buttons.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak
{

	public class Map_GSTICK_GamestickController : Map_CommonController
	{
		/*-----------------------------------------------------------------------------
		Default controller layout properties
		------------------------------------------------------------------------------*/
		private bool invertLX = false;
		private bool invertLY = true;
		private int axis_LX = 1, axis_LY = 2;
		private bool rangeLT = false;
		private int axis_RX = 3, axis_RY = 4;
		/// <summary>
		/// Both trigger axes are -1 and triggerType is None, so no trigger axis names are built.
		/// button_LT and button_RT are also -1, so the trigger KeyCodes are not set either.
		/// </summary>
		private int axis_LT = -1, axis_RT = -1;
		private bool invertRX = false;
		private bool invertRY = true;
		/// <summary>
		/// The d-pad reads from axes 5 and 6, with the vertical axis inverted. These axes are used
		/// because dPadType is Axis, so every button_D entry is -1.
		/// </summary>
		private int axis_DX = 5, axis_DY = 6;
		private bool invertDX = false;
		private bool invertDY = true;
		private bool rangeRT = false;

		private int button_DU = -1, button_DD = -1, button_DL = -1, button_DR = -1;
		private int button_LT = -1, button_RT = -1;
		/// <summary>
		/// START is an index within one joystick. SEL and SYS are 20 or above, so MapController
		/// passes them through as raw KeyCode values instead of adding the joystick offset.
		/// </summary>
		private int button_START = 11, button_SEL = 27, button_SYS = 319;
		private int button_A = 0;
		private int button_B = 1, button_X = 3, button_Y = 4;
		private int button_LB = 6, button_RB = 7;
		private int button_L3 = 13, button_R3 = 14;
		private DPadType dPadType = DPadType.Axis;
		private TriggerType triggerType = TriggerType.None;
		private bool invertRZ = false;
		private bool hasAxisRZ = false;
		private int axis_RZ = -1;
	

	
		/// <summary>
		/// Field initializers run before this body, so MapController sees the defaults above.
		/// MapController depends only on playerIndex and those fields.
		/// </summary>
		public Map_GSTICK_GamestickController (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
		{
			this.controllerType = controllerType;
			this.triggerThreshold = triggerThreshold;
			MapController (playerIndex);
		}

	
		protected override void MapController (int playerIndex)
		{
			// Joystick names count from 1, so player 0 maps to Joy1.
			int player = playerIndex + 1;
			m_axis_LX = string.Format ("Joy{0} Axis {1}", player, axis_LX);
			m_axis_LY = string.Format ("Joy{0} Axis {1}", player, axis_LY);
			m_axis_RX = string.Format ("Joy{0} Axis {1}", player, axis_RX);
			m_axis_RY = string.Format ("Joy{0} Axis {1}", player, axis_RY);
			// With dPadType set to Axis, this branch runs: player 1 gets "Joy1 Axis 5" and "Joy1
			// Axis 6".
			if (dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
				m_axis_DX = string.Format ("Joy{0} Axis {1}", player, axis_DX);
				m_axis_DY = string.Format ("Joy{0} Axis {1}", player, axis_DY);
			}
			// This branch is skipped for TriggerType.None, so m_axis_LT and m_axis_RT are not
			// assigned here.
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
			// Each KeyCode is index + 330 + player * 20, using Unity's layout of 20 buttons per
			// joystick starting at JoystickButton0 = 330. For example, button_LB 6 for player 1
			// gives 356.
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
			// A doubles as the confirm button, both as KeyCode 350 and as the name "Joy1 Button 0"
			// for player 1.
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
			// START 11 gives 11 + 350 = 361 for player 1. SEL 27 and SYS 319 fail the < 20 test
			// and are cast as they are, so they are the same KeyCode for every player.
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

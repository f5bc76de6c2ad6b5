/*
 * Builds one player's input bindings for a single controller layout. It turns fixed axis numbers
 * into "Joy{n} Axis {k}" name strings and button numbers into Unity KeyCode values, storing both
 * in the inherited m_ fields. The constructor stores the map type and trigger threshold, then
 * calls MapController once. Field initializers run before the constructor body, so the layout
 * numbers below are already in place when it reads them. D-pad and trigger axis names are built
 * only when the D-pad or trigger type uses an axis, and a button numbered -1 leaves its inherited
 * field untouched.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak {
	public class Map_OSX_XBox360 : Map_CommonController {
		/// <summary>
		/// Fields with no initializer start false, so in this layout only the two Y sticks are
		/// inverted.
		/// </summary>
		private bool invertLX;
		private bool invertRX;
		private bool invertDX;
		private bool invertDY;
		private bool invertRZ;
		private bool hasAxisRZ;
		private int axis_LX = 1;
		private int axis_LY = 2;
		private int axis_RX = 3;
		private int axis_RY = 4;
		private int axis_DX = 5;
		private int axis_DY = 6;
		private int axis_LT = 7;
		private int axis_RT = 8;
		private int button_START = 9;
		private int button_SEL = 10;
		private int button_L3 = 11;
		private int button_R3 = 12;
		private int button_LB = 13;
		private int button_RB = 14;
		private int button_SYS = 15;
		private bool invertLY = true;
		private bool invertRY = true;
		private bool rangeLT = true;
		private bool rangeRT = true;
		/// <summary>
		/// Because dPadType is Button, MapController builds no D-pad axis names, and these four
		/// buttons carry the D-pad.
		/// </summary>
		private int button_DU = 5;
		private int button_DD = 6;
		private int button_DL = 7;
		private int button_DR = 8;
		private int button_A = 16;
		private int button_B = 17;
		private int button_X = 18;
		private int button_Y = 19;
		private DPadType dPadType = DPadType.Button;
		private TriggerType triggerType = TriggerType.Axis;
		/// <summary>
		/// A value of -1 marks an input this layout lacks, so the matching branch in MapController
		/// is skipped. hasAxisRZ is false, so axis_RZ is never formatted either.
		/// </summary>
		private int button_LT = -1;
		private int button_RT = -1;
		private int axis_RZ = -1;

		public Map_OSX_XBox360(ControllerMapType controllerType, int playerIndex, float triggerThreshold) {
			this.controllerType = controllerType;
			this.triggerThreshold = triggerThreshold;
			MapController(playerIndex);
		}

		protected override void MapController(int playerIndex) {
			// Joystick numbering starts at 1, so player 0 reads "Joy1 Axis 1" for axis_LX and
			// player 1 reads "Joy2 Axis 1".
			int plOffset = playerIndex + 1;
			m_axis_LX = string.Format("Joy{0} Axis {1}", plOffset, axis_LX);
			m_axis_LY = string.Format("Joy{0} Axis {1}", plOffset, axis_LY);
			m_axis_RX = string.Format("Joy{0} Axis {1}", plOffset, axis_RX);
			m_axis_RY = string.Format("Joy{0} Axis {1}", plOffset, axis_RY);
			if (dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
				m_axis_DX = string.Format("Joy{0} Axis {1}", plOffset, axis_DX);
				m_axis_DY = string.Format("Joy{0} Axis {1}", plOffset, axis_DY);
			}
			if (triggerType == TriggerType.Axis || triggerType == TriggerType.Dual || triggerType == TriggerType.Rocker) {
				m_axis_LT = string.Format("Joy{0} Axis {1}", plOffset, axis_LT);
				m_axis_RT = string.Format("Joy{0} Axis {1}", plOffset, axis_RT);
			}
			if (hasAxisRZ) {
				m_axis_RZ = string.Format("Joy{0} Axis {1}", plOffset, axis_RZ);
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
			// Unity numbers joystick N's buttons from 330 + 20 * N, so adding the button index
			// gives a code inside that joystick's block of 20. For player 0, button_A 16 becomes
			// 16 + 330 + 20 = 366.
			if (button_LT >= 0) {
				m_button_LT = (KeyCode)(button_LT + 330 + (plOffset * 20));
			}
			if (button_RT >= 0) {
				m_button_RT = (KeyCode)(button_RT + 330 + (plOffset * 20));
			}
			if (button_LB >= 0) {
				m_button_LB = (KeyCode)(button_LB + 330 + (plOffset * 20));
			}
			if (button_RB >= 0) {
				m_button_RB = (KeyCode)(button_RB + 330 + (plOffset * 20));
			}
			if (button_L3 >= 0) {
				m_button_L3 = (KeyCode)(button_L3 + 330 + (plOffset * 20));
			}
			if (button_R3 >= 0) {
				m_button_R3 = (KeyCode)(button_R3 + 330 + (plOffset * 20));
			}
			if (button_A >= 0) {
				m_button_A = (KeyCode)(button_A + 330 + (plOffset * 20));
				// Confirm also gets a name string beside its KeyCode, for example "Joy1 Button 16"
				// for player 0.
				m_buttonConfirm = string.Format("Joy{0} Button {1}", plOffset, button_A);
			}
			if (button_B >= 0) {
				m_button_B = (KeyCode)(button_B + 330 + (plOffset * 20));
				m_buttonCancel = string.Format("Joy{0} Button {1}", plOffset, button_B);
			}
			if (button_X >= 0) {
				m_button_X = (KeyCode)(button_X + 330 + (plOffset * 20));
			}
			if (button_Y >= 0) {
				m_button_Y = (KeyCode)(button_Y + 330 + (plOffset * 20));
			}
			if (button_DU >= 0) {
				m_button_DU = (KeyCode)(button_DU + 330 + (plOffset * 20));
			}
			if (button_DD >= 0) {
				m_button_DD = (KeyCode)(button_DD + 330 + (plOffset * 20));
			}
			if (button_DR >= 0) {
				m_button_DR = (KeyCode)(button_DR + 330 + (plOffset * 20));
			}
			if (button_DL >= 0) {
				m_button_DL = (KeyCode)(button_DL + 330 + (plOffset * 20));
			}
			// Start, select and system accept any KeyCode. An index below 20 is offset into this
			// player's joystick block, while 20 or more is used as a KeyCode value as it stands
			// and is the same for every player. Here 9, 10 and 15 all take the offset path, so for
			// player 1 START becomes 9 + 330 + 40 = 379.
			if (button_START >= 0 && button_START < 20) {
				m_button_START = (KeyCode)(button_START + 330 + (plOffset * 20));
			} else if (button_START >= 0) {
				m_button_START = (KeyCode)button_START;
			}
			if (button_SEL >= 0 && button_SEL < 20) {
				m_button_SEL = (KeyCode)(button_SEL + 330 + (plOffset * 20));
			} else if (button_SEL >= 0) {
				m_button_SEL = (KeyCode)button_SEL;
			}
			if (button_SYS >= 0 && button_SYS < 20) {
				m_button_SYS = (KeyCode)(button_SYS + 330 + (plOffset * 20));
			} else if (button_SYS >= 0) {
				m_button_SYS = (KeyCode)button_SYS;
			}
		}
	}
}

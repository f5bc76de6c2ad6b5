/*
 * Fills the inherited binding fields for this controller layout. Axis numbers become "Joy{n} Axis
 * {k}" strings and button numbers become Unity KeyCode values on the given player's joystick. The
 * constructor records the controller type and trigger threshold and then runs MapController once;
 * because field initializers run before the constructor body, the values below are already set.
 * The D-pad is read from axes, so the four D-pad buttons are -1 and left unset. triggerType is
 * left at its enum default, which decides whether the trigger axis names are built.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak {
	public class Map_OUYA_OuyaController : Map_CommonController {
		private bool invertLX;
		private bool invertRX;
		private bool invertDX;
		private bool rangeLT;
		private bool rangeRT;
		/// <summary>
		/// button_A has no initializer, so it is 0. It passes the &gt;= 0 check and maps to the
		/// joystick's first button, giving KeyCode 350 and "Joy1 Button 0" for player 0.
		/// </summary>
		private int button_A;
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
		private int button_B = 1;
		private int button_X = 2;
		private int button_Y = 3;
		private int button_LB = 4;
		private int button_RB = 5;
		private int button_L3 = 8;
		private int button_R3 = 9;
		/// <summary>
		/// START and SEL are -1, so neither branch runs and their inherited fields keep whatever
		/// value they already held.
		/// </summary>
		private int button_START = -1;
		private int button_SEL = -1;
		/// <summary>
		/// 319 is 20 or more, so MapController casts it to a KeyCode directly instead of offsetting
		/// it per player.
		/// </summary>
		private int button_SYS = 319;
		private bool invertLY = true;
		private bool invertRY = true;
		private bool invertDY = true;
		private int button_DU = -1;
		private int button_DD = -1;
		private int button_DL = -1;
		private int button_DR = -1;
		private DPadType dPadType = DPadType.Axis;
		private TriggerType triggerType;
		/// <summary>
		/// Trigger buttons 6 and 7 are bound whatever triggerType is; only the trigger axis names
		/// depend on it.
		/// </summary>
		private int button_LT = 6;
		private int button_RT = 7;
		private int axis_RZ = -1;

		public Map_OUYA_OuyaController(ControllerMapType controllerType, int playerIndex, float triggerThreshold) {
			this.controllerType = controllerType;
			this.triggerThreshold = triggerThreshold;
			MapController(playerIndex);
		}

		protected override void MapController(int playerIndex) {
			// plOffset is the 1-based joystick number. Player 2 gives 3, so its left stick X reads
			// "Joy3 Axis 1".
			int plOffset = playerIndex + 1;
			m_axis_LX = string.Format("Joy{0} Axis {1}", plOffset, axis_LX);
			m_axis_LY = string.Format("Joy{0} Axis {1}", plOffset, axis_LY);
			m_axis_RX = string.Format("Joy{0} Axis {1}", plOffset, axis_RX);
			m_axis_RY = string.Format("Joy{0} Axis {1}", plOffset, axis_RY);
			// With dPadType Axis, axes 5 and 6 become the D-pad names, "Joy1 Axis 5" and "Joy1
			// Axis 6" for player 0.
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
			// Each button code is button + 330 + 20 * plOffset, which lands in joystick plOffset's
			// block of 20 Unity joystick button codes. Player 0's LT, button 6, becomes 356.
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
			// Only indices 0 to 19 are offset, since index 20 would land in the next joystick's
			// block. Larger values are used as a KeyCode as they stand.
			if (button_SYS >= 0 && button_SYS < 20) {
				m_button_SYS = (KeyCode)(button_SYS + 330 + (plOffset * 20));
			} else if (button_SYS >= 0) {
				m_button_SYS = (KeyCode)button_SYS;
			}
		}
	}
}

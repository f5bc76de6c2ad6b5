/*
 * Turns each controller profile's raw axis numbers, button indices, invert flags and type settings
 * into the input names, KeyCode values and flags that the Map_CommonController base keeps in its
 * m_ fields. Each of the four classes holds its profile as private field initializers and repeats
 * the same MapController body, so the classes differ only in those values. The constructor stores
 * the controller type and trigger threshold, then calls MapController with the zero-based player
 * index. Field initializers run before the constructor body, so the profile values are already set
 * when the mapping reads them. Axes become strings of the form "JoyN Axis M", and buttons become
 * KeyCode values offset by player.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak {
    // Unknown Controller
    public class Map_UnknownController: Map_CommonController {
        /// <summary>
        /// Axis numbers go into the axis name strings unchanged. For player index 0, axis_LX 1
        /// becomes "Joy1 Axis 1".
        /// </summary>
        private int axis_LX = 1;
        private int axis_LY = 2;
        private int axis_RX = 3;
        private int axis_RY = 4;
        private int axis_DX = 5;
        private int axis_DY = 6;
        private int axis_LT = 7;
        private int axis_RT = 8;
        /// <summary>
        /// Invert flags are copied to the base as they are. In this profile only the two vertical
        /// stick axes are inverted.
        /// </summary>
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRX = false;
        private bool invertRY = true;
        private bool invertDX = false;
        private bool invertDY = false;
        /// <summary>
        /// MapController offsets button indices per player. A negative index means the button is
        /// not mapped, and its base field is not assigned. This profile numbers its buttons from 1
        /// to 16.
        /// </summary>
        private int button_A = 1;
        private int button_B = 2;
        private int button_X = 3;
        private int button_Y = 4;
        private int button_DU = 5;
        private int button_DD = 6;
        private int button_DL = 7;
        private int button_DR = 8;
        private int button_LT = 9;
        private int button_RT = 10;
        private int button_L3 = 11;
        private int button_R3 = 12;
        private int button_LB = 13;
        private int button_RB = 14;
        private int button_SEL = 15;
        private int button_START = 16;
        /// <summary>
        /// SYS is 0, which passes the 0 to 19 test in MapController, so it is offset like the other
        /// buttons. For player index 0 it becomes KeyCode value 350.
        /// </summary>
        private int button_SYS = 0;
        private bool rangeLT = false;
        private bool rangeRT = false;
        /// <summary>
        /// dPadType and triggerType have no initializer here, so they hold their enum's default
        /// value. The D-pad and trigger axis names are built only if that default is one of the
        /// members MapController tests for.
        /// </summary>
        private DPadType dPadType;
        private TriggerType triggerType;
        /// <summary>
        /// With hasAxisRZ false, axis_RZ of -1 is never formatted into a name, though invertRZ is
        /// still copied.
        /// </summary>
        private bool hasAxisRZ = false;
        private int axis_RZ = -1;
        private bool invertRZ = false;

        /// <summary>
        /// Field initializers have already run when this body executes, so MapController reads this
        /// profile's values. controllerType and triggerThreshold are stored before the mapping
        /// runs.
        /// </summary>
        public Map_UnknownController(ControllerMapType controllerType,int playerIndex,float triggerThreshold) {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController(playerIndex); 
        }

        /// <summary>
        /// Fills the base class's m_ fields from this profile for one player. The zero-based
        /// playerIndex is shifted to a one-based playerIndex_c. That value names the joystick in
        /// the axis strings and picks a block of 20 KeyCode values for the buttons.
        /// </summary>
        protected override void MapController(int playerIndex) {
            // Player index 0 becomes 1, giving names that start with "Joy1". Index 1 gives "Joy2".
            int playerIndex_c = playerIndex + 1;
            m_axis_LX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LX);
            m_axis_LY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LY);
            m_axis_RX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RX);
            m_axis_RY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RY);
            // D-pad axis names are built only for the Axis and Dual types. For any other type,
            // m_axis_DX and m_axis_DY are not assigned here.
            if(dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
                m_axis_DX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DX);
                m_axis_DY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DY);
            }
            // Trigger axis names are built for the Axis, Rocker and Dual types. Other types leave
            // m_axis_LT and m_axis_RT unassigned here.
            if(triggerType == TriggerType.Axis || triggerType == TriggerType.Rocker || triggerType == TriggerType.Dual) {
                m_axis_LT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LT);
                m_axis_RT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RT);
            }
            // The RZ name is built only when the profile declares that axis, so a -1 placeholder
            // never reaches a name string.
            if(hasAxisRZ) {
                m_axis_RZ = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RZ);
            }
            // These flags and types are copied whichever branches ran above. The base therefore
            // sees dPadType, triggerType and hasAxisRZ alongside the names built from them.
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
            // Each button maps to index + 330 + playerIndex_c * 20, which gives every player a
            // block of 20 values. LT index 9 for player index 0 gives 9 + 330 + 20 = 359, and for
            // player index 1 it gives 379. Each index from 0 to 19 stays inside its player's
            // block.
            if(button_LT >= 0) {
                m_button_LT = (KeyCode)(button_LT + 330 + playerIndex_c*20);
            }
            if(button_RT >= 0) {
                m_button_RT = (KeyCode)(button_RT + 330 + playerIndex_c*20);
            }
            if(button_LB >= 0) {
                m_button_LB = (KeyCode)(button_LB + 330 + playerIndex_c*20);
            }
            if(button_RB >= 0) {
                m_button_RB = (KeyCode)(button_RB + 330 + playerIndex_c*20);
            }
            if(button_L3 >= 0) {
                m_button_L3 = (KeyCode)(button_L3 + 330 + playerIndex_c*20);
            }
            if(button_R3 >= 0) {
                m_button_R3 = (KeyCode)(button_R3 + 330 + playerIndex_c*20);
            }
            // A also sets the confirm input name and B the cancel input name, using the raw index
            // rather than the KeyCode offset. For player index 0, button_A 1 gives "Joy1 Button 1"
            // and KeyCode value 351.
            if(button_A >= 0) {
                m_button_A = (KeyCode)(button_A + 330 + playerIndex_c*20);
                m_buttonConfirm = string.Format("Joy{0} Button {1}",playerIndex_c,button_A);
            }
            if(button_B >= 0) {
                m_button_B = (KeyCode)(button_B + 330 + playerIndex_c*20);
                m_buttonCancel = string.Format("Joy{0} Button {1}",playerIndex_c,button_B);
            }
            if(button_X >= 0) {
                m_button_X = (KeyCode)(button_X + 330 + playerIndex_c*20);
            }
            if(button_Y >= 0) {
                m_button_Y = (KeyCode)(button_Y + 330 + playerIndex_c*20);
            }
            // D-pad buttons are mapped only when the profile gives them an index. A profile that
            // reads the D-pad through axes sets them to -1.
            if(button_DU >= 0) {
                m_button_DU = (KeyCode)(button_DU + 330 + playerIndex_c*20);
            }
            if(button_DD >= 0) {
                m_button_DD = (KeyCode)(button_DD + 330 + playerIndex_c*20);
            }
            if(button_DR >= 0) {
                m_button_DR = (KeyCode)(button_DR + 330 + playerIndex_c*20);
            }
            if(button_DL >= 0) {
                m_button_DL = (KeyCode)(button_DL + 330 + playerIndex_c*20);
            }
            // START, SEL and SYS accept two forms. An index from 0 to 19 is offset like the other
            // buttons. A value of 20 or more is cast straight to KeyCode with no player offset, so
            // it names the same key for every player. Here START 16 for player index 0 gives 16 +
            // 330 + 20 = 366, and a negative value leaves the field unassigned.
            if(button_START < 20 && button_START >= 0) {
                m_button_START = (KeyCode)(button_START + 330 + playerIndex_c*20);
            }else if(button_START >= 0){
                m_button_START = (KeyCode)(button_START);
            }
            if(button_SEL < 20 && button_SEL >= 0) {
                m_button_SEL = (KeyCode)(button_SEL + 330 + playerIndex_c*20);
            }else if(button_SEL >= 0){
                m_button_SEL = (KeyCode)(button_SEL);
            }
            if(button_SYS < 20 && button_SYS >= 0) {
                m_button_SYS = (KeyCode)(button_SYS + 330 + playerIndex_c*20);
            }else if(button_SYS >= 0){
                m_button_SYS = (KeyCode)(button_SYS);
            }
        }
    }
    // WIN78 TMHOTAS X
    public class Map_WIN78_TM_HotasX: Map_CommonController {
        /// <summary>
        /// axis_RX and axis_RZ are both 4, and axis_LT and axis_RT are both 5, so each pair
        /// produces the same name string.
        /// </summary>
        private int axis_LX = 1;
        private int axis_LY = 2;
        private int axis_RX = 4;
        private int axis_RY = 3;
        private int axis_DX = 6;
        private int axis_DY = 7;
        private int axis_LT = 5;
        private int axis_RT = 5;
        private int axis_RZ = 4;
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRX = false;
        private bool invertRY = true;
        private bool invertRZ = false;
        private bool invertDX = false;
        private bool invertDY = false;
        /// <summary>
        /// Buttons here are numbered from 0. The D-pad and both triggers have no button (-1), so
        /// only their axis names are set.
        /// </summary>
        private int button_A = 0;
        private int button_B = 1;
        private int button_X = 2;
        private int button_Y = 3;
        private int button_DU = -1;
        private int button_DD = -1;
        private int button_DL = -1;
        private int button_DR = -1;
        private int button_LT = -1;
        private int button_RT = -1;
        private int button_LB = 5;
        private int button_RB = 4;
        private int button_L3 = 7;
        private int button_R3 = 6;
        /// <summary>
        /// SEL 10 and START 11 are below 20, so for player index 0 they map to KeyCode values 360
        /// and 361.
        /// </summary>
        private int button_SEL = 10;
        private int button_START = 11;
        private int button_SYS = -1;
        /// <summary>
        /// Both range flags are true here, unlike the other profiles, and are copied to m_rangeLT
        /// and m_rangeRT.
        /// </summary>
        private bool rangeLT = true;
        private bool rangeRT = true;
        private DPadType dPadType = DPadType.Axis;
        /// <summary>
        /// Rocker is one of the trigger types MapController builds axis names for, so m_axis_LT and
        /// m_axis_RT both become "JoyN Axis 5".
        /// </summary>
        private TriggerType triggerType = TriggerType.Rocker;
        /// <summary>
        /// This is the only profile with hasAxisRZ true, so it is the only one whose MapController
        /// assigns m_axis_RZ.
        /// </summary>
        private bool hasAxisRZ = true;

        /// <summary>
        /// Same order as the other profiles: store the type and threshold, then map with the
        /// zero-based player index.
        /// </summary>
        public Map_WIN78_TM_HotasX(ControllerMapType controllerType,int playerIndex,float triggerThreshold) {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController(playerIndex); 
        }

        /// <summary>
        /// Same body as the other profiles. With this profile's values it builds the D-pad, trigger
        /// and RZ names and skips every D-pad, trigger and SYS button.
        /// </summary>
        protected override void MapController(int playerIndex) {
            int playerIndex_c = playerIndex + 1;
            m_axis_LX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LX);
            m_axis_LY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LY);
            m_axis_RX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RX);
            m_axis_RY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RY);
            if(dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
                m_axis_DX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DX);
                m_axis_DY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DY);
            }
            if(triggerType == TriggerType.Axis || triggerType == TriggerType.Rocker || triggerType == TriggerType.Dual) {
                m_axis_LT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LT);
                m_axis_RT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RT);
            }
            if(hasAxisRZ) {
                m_axis_RZ = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RZ);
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
            if(button_LT >= 0) {
                m_button_LT = (KeyCode)(button_LT + 330 + playerIndex_c*20);
            }
            if(button_RT >= 0) {
                m_button_RT = (KeyCode)(button_RT + 330 + playerIndex_c*20);
            }
            if(button_LB >= 0) {
                m_button_LB = (KeyCode)(button_LB + 330 + playerIndex_c*20);
            }
            if(button_RB >= 0) {
                m_button_RB = (KeyCode)(button_RB + 330 + playerIndex_c*20);
            }
            if(button_L3 >= 0) {
                m_button_L3 = (KeyCode)(button_L3 + 330 + playerIndex_c*20);
            }
            if(button_R3 >= 0) {
                m_button_R3 = (KeyCode)(button_R3 + 330 + playerIndex_c*20);
            }
            if(button_A >= 0) {
                m_button_A = (KeyCode)(button_A + 330 + playerIndex_c*20);
                m_buttonConfirm = string.Format("Joy{0} Button {1}",playerIndex_c,button_A);
            }
            if(button_B >= 0) {
                m_button_B = (KeyCode)(button_B + 330 + playerIndex_c*20);
                m_buttonCancel = string.Format("Joy{0} Button {1}",playerIndex_c,button_B);
            }
            if(button_X >= 0) {
                m_button_X = (KeyCode)(button_X + 330 + playerIndex_c*20);
            }
            if(button_Y >= 0) {
                m_button_Y = (KeyCode)(button_Y + 330 + playerIndex_c*20);
            }
            if(button_DU >= 0) {
                m_button_DU = (KeyCode)(button_DU + 330 + playerIndex_c*20);
            }
            if(button_DD >= 0) {
                m_button_DD = (KeyCode)(button_DD + 330 + playerIndex_c*20);
            }
            if(button_DR >= 0) {
                m_button_DR = (KeyCode)(button_DR + 330 + playerIndex_c*20);
            }
            if(button_DL >= 0) {
                m_button_DL = (KeyCode)(button_DL + 330 + playerIndex_c*20);
            }
            if(button_START < 20 && button_START >= 0) {
                m_button_START = (KeyCode)(button_START + 330 + playerIndex_c*20);
            }else if(button_START >= 0){
                m_button_START = (KeyCode)(button_START);
            }
            if(button_SEL < 20 && button_SEL >= 0) {
                m_button_SEL = (KeyCode)(button_SEL + 330 + playerIndex_c*20);
            }else if(button_SEL >= 0){
                m_button_SEL = (KeyCode)(button_SEL);
            }
            if(button_SYS < 20 && button_SYS >= 0) {
                m_button_SYS = (KeyCode)(button_SYS + 330 + playerIndex_c*20);
            }else if(button_SYS >= 0){
                m_button_SYS = (KeyCode)(button_SYS);
            }
        }
    }
    
    /// <summary>
    /// Profile whose axis, button, flag and type values match the last class in this file field for
    /// field.
    /// </summary>
    public class Map_WIN78_XBox360: Map_CommonController {
        private int axis_LX = 1;
        private int axis_LY = 2;
        private int axis_RX = 4;
        private int axis_RY = 5;
        private int axis_DX = 6;
        private int axis_DY = 7;
        /// <summary>
        /// The triggers read separate axes 9 and 10 with the Axis trigger type, so each gets its
        /// own name. For player index 0 these are "Joy1 Axis 9" and "Joy1 Axis 10".
        /// </summary>
        private int axis_LT = 9;
        private int axis_RT = 10;
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRX = false;
        private bool invertRY = true;
        private bool invertDX = false;
        private bool invertDY = false;
        /// <summary>
        /// For player index 0, face buttons 0 to 3 map to KeyCode values 350 to 353. A and B give
        /// the confirm and cancel names "Joy1 Button 0" and "Joy1 Button 1".
        /// </summary>
        private int button_A = 0;
        private int button_B = 1;
        private int button_X = 2;
        private int button_Y = 3;
        private int button_DU = -1;
        private int button_DD = -1;
        private int button_DL = -1;
        private int button_DR = -1;
        private int button_LT = -1;
        private int button_RT = -1;
        private int button_LB = 4;
        private int button_RB = 5;
        private int button_L3 = 8;
        private int button_R3 = 9;
        /// <summary>
        /// SEL 6 and START 7 are below 20 and so are offset per player. SYS is -1 and stays
        /// unassigned.
        /// </summary>
        private int button_SEL = 6;
        private int button_START = 7;
        private int button_SYS = -1;
        private bool rangeLT = false;
        private bool rangeRT = false;
        private DPadType dPadType = DPadType.Axis;
        private TriggerType triggerType = TriggerType.Axis;
        /// <summary>
        /// hasAxisRZ false keeps axis_RZ -1 out of the name strings.
        /// </summary>
        private bool hasAxisRZ = false;
        private int axis_RZ = -1;
        private bool invertRZ = false;

        public Map_WIN78_XBox360(ControllerMapType controllerType,int playerIndex,float triggerThreshold) {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController(playerIndex); 
        }

        /// <summary>
        /// For player index 1, playerIndex_c is 2, so names start with "Joy2" and buttons start at
        /// 330 + 40 = 370. LB index 4 therefore becomes 374.
        /// </summary>
        protected override void MapController(int playerIndex) {
            int playerIndex_c = playerIndex + 1;
            m_axis_LX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LX);
            m_axis_LY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LY);
            m_axis_RX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RX);
            m_axis_RY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RY);
            if(dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
                m_axis_DX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DX);
                m_axis_DY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DY);
            }
            if(triggerType == TriggerType.Axis || triggerType == TriggerType.Rocker || triggerType == TriggerType.Dual) {
                m_axis_LT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LT);
                m_axis_RT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RT);
            }
            if(hasAxisRZ) {
                m_axis_RZ = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RZ);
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
            if(button_LT >= 0) {
                m_button_LT = (KeyCode)(button_LT + 330 + playerIndex_c*20);
            }
            if(button_RT >= 0) {
                m_button_RT = (KeyCode)(button_RT + 330 + playerIndex_c*20);
            }
            if(button_LB >= 0) {
                m_button_LB = (KeyCode)(button_LB + 330 + playerIndex_c*20);
            }
            if(button_RB >= 0) {
                m_button_RB = (KeyCode)(button_RB + 330 + playerIndex_c*20);
            }
            if(button_L3 >= 0) {
                m_button_L3 = (KeyCode)(button_L3 + 330 + playerIndex_c*20);
            }
            if(button_R3 >= 0) {
                m_button_R3 = (KeyCode)(button_R3 + 330 + playerIndex_c*20);
            }
            if(button_A >= 0) {
                m_button_A = (KeyCode)(button_A + 330 + playerIndex_c*20);
                m_buttonConfirm = string.Format("Joy{0} Button {1}",playerIndex_c,button_A);
            }
            if(button_B >= 0) {
                m_button_B = (KeyCode)(button_B + 330 + playerIndex_c*20);
                m_buttonCancel = string.Format("Joy{0} Button {1}",playerIndex_c,button_B);
            }
            if(button_X >= 0) {
                m_button_X = (KeyCode)(button_X + 330 + playerIndex_c*20);
            }
            if(button_Y >= 0) {
                m_button_Y = (KeyCode)(button_Y + 330 + playerIndex_c*20);
            }
            if(button_DU >= 0) {
                m_button_DU = (KeyCode)(button_DU + 330 + playerIndex_c*20);
            }
            if(button_DD >= 0) {
                m_button_DD = (KeyCode)(button_DD + 330 + playerIndex_c*20);
            }
            if(button_DR >= 0) {
                m_button_DR = (KeyCode)(button_DR + 330 + playerIndex_c*20);
            }
            if(button_DL >= 0) {
                m_button_DL = (KeyCode)(button_DL + 330 + playerIndex_c*20);
            }
            if(button_START < 20 && button_START >= 0) {
                m_button_START = (KeyCode)(button_START + 330 + playerIndex_c*20);
            }else if(button_START >= 0){
                m_button_START = (KeyCode)(button_START);
            }
            if(button_SEL < 20 && button_SEL >= 0) {
                m_button_SEL = (KeyCode)(button_SEL + 330 + playerIndex_c*20);
            }else if(button_SEL >= 0){
                m_button_SEL = (KeyCode)(button_SEL);
            }
            if(button_SYS < 20 && button_SYS >= 0) {
                m_button_SYS = (KeyCode)(button_SYS + 330 + playerIndex_c*20);
            }else if(button_SYS >= 0){
                m_button_SYS = (KeyCode)(button_SYS);
            }
        }
    }

    /// <summary>
    /// Profile with values identical to the previous class, so both produce the same names and
    /// KeyCode values for a given player index.
    /// </summary>
    public class Map_WIN7_OuyaController: Map_CommonController {
        private int axis_LX = 1;
        private int axis_LY = 2;
        private int axis_RX = 4;
        private int axis_RY = 5;
        private int axis_DX = 6;
        private int axis_DY = 7;
        private int axis_LT = 9;
        private int axis_RT = 10;
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRX = false;
        private bool invertRY = true;
        private bool invertDX = false;
        private bool invertDY = false;
        private int button_A = 0;
        private int button_B = 1;
        private int button_X = 2;
        private int button_Y = 3;
        private int button_DU = -1;
        private int button_DD = -1;
        private int button_DL = -1;
        private int button_DR = -1;
        private int button_LT = -1;
        private int button_RT = -1;
        private int button_LB = 4;
        private int button_RB = 5;
        private int button_L3 = 8;
        private int button_R3 = 9;
        private int button_SEL = 6;
        private int button_START = 7;
        private int button_SYS = -1;
        private bool rangeLT = false;
        private bool rangeRT = false;
        /// <summary>
        /// With the Axis D-pad type, the D-pad is read through axes 6 and 7, and the four D-pad
        /// buttons stay -1.
        /// </summary>
        private DPadType dPadType = DPadType.Axis;
        private TriggerType triggerType = TriggerType.Axis;
        private bool hasAxisRZ = false;
        private int axis_RZ = -1;
        private bool invertRZ = false;

        public Map_WIN7_OuyaController(ControllerMapType controllerType,int playerIndex,float triggerThreshold) {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController(playerIndex); 
        }

        /// <summary>
        /// Same mapping body as the other profiles. For player index 0, START 7 gives 7 + 330 + 20
        /// = 357.
        /// </summary>
        protected override void MapController(int playerIndex) {
            int playerIndex_c = playerIndex + 1;
            m_axis_LX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LX);
            m_axis_LY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LY);
            m_axis_RX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RX);
            m_axis_RY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RY);
            if(dPadType == DPadType.Axis || dPadType == DPadType.Dual) {
                m_axis_DX = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DX);
                m_axis_DY = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_DY);
            }
            if(triggerType == TriggerType.Axis || triggerType == TriggerType.Rocker || triggerType == TriggerType.Dual) {
                m_axis_LT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_LT);
                m_axis_RT = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RT);
            }
            if(hasAxisRZ) {
                m_axis_RZ = string.Format("Joy{0} Axis {1}",playerIndex_c,axis_RZ);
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
            if(button_LT >= 0) {
                m_button_LT = (KeyCode)(button_LT + 330 + playerIndex_c*20);
            }
            if(button_RT >= 0) {
                m_button_RT = (KeyCode)(button_RT + 330 + playerIndex_c*20);
            }
            if(button_LB >= 0) {
                m_button_LB = (KeyCode)(button_LB + 330 + playerIndex_c*20);
            }
            if(button_RB >= 0) {
                m_button_RB = (KeyCode)(button_RB + 330 + playerIndex_c*20);
            }
            if(button_L3 >= 0) {
                m_button_L3 = (KeyCode)(button_L3 + 330 + playerIndex_c*20);
            }
            if(button_R3 >= 0) {
                m_button_R3 = (KeyCode)(button_R3 + 330 + playerIndex_c*20);
            }
            if(button_A >= 0) {
                m_button_A = (KeyCode)(button_A + 330 + playerIndex_c*20);
                m_buttonConfirm = string.Format("Joy{0} Button {1}",playerIndex_c,button_A);
            }
            if(button_B >= 0) {
                m_button_B = (KeyCode)(button_B + 330 + playerIndex_c*20);
                m_buttonCancel = string.Format("Joy{0} Button {1}",playerIndex_c,button_B);
            }
            if(button_X >= 0) {
                m_button_X = (KeyCode)(button_X + 330 + playerIndex_c*20);
            }
            if(button_Y >= 0) {
                m_button_Y = (KeyCode)(button_Y + 330 + playerIndex_c*20);
            }
            if(button_DU >= 0) {
                m_button_DU = (KeyCode)(button_DU + 330 + playerIndex_c*20);
            }
            if(button_DD >= 0) {
                m_button_DD = (KeyCode)(button_DD + 330 + playerIndex_c*20);
            }
            if(button_DR >= 0) {
                m_button_DR = (KeyCode)(button_DR + 330 + playerIndex_c*20);
            }
            if(button_DL >= 0) {
                m_button_DL = (KeyCode)(button_DL + 330 + playerIndex_c*20);
            }
            if(button_START < 20 && button_START >= 0) {
                m_button_START = (KeyCode)(button_START + 330 + playerIndex_c*20);
            }else if(button_START >= 0){
                m_button_START = (KeyCode)(button_START);
            }
            if(button_SEL < 20 && button_SEL >= 0) {
                m_button_SEL = (KeyCode)(button_SEL + 330 + playerIndex_c*20);
            }else if(button_SEL >= 0){
                m_button_SEL = (KeyCode)(button_SEL);
            }
            if(button_SYS < 20 && button_SYS >= 0) {
                m_button_SYS = (KeyCode)(button_SYS + 330 + playerIndex_c*20);
            }else if(button_SYS >= 0){
                m_button_SYS = (KeyCode)(button_SYS);
            }
        }
    }
}

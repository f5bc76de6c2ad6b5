/*
 * Fills the shared controller map in Map_CommonController with one fixed layout for a single
 * player's joystick. The private fields hold joystick-relative axis and button indexes, plus
 * invert, range and input-type settings. The constructor stores the map type and trigger
 * threshold, then calls MapController. MapController turns each axis index into an Input Manager
 * axis name and each button index into a Unity KeyCode inside that player's joystick block, and
 * copies the flags into the base class's m_ fields. After construction, the instance is read only
 * through the base class's GetAxis, GetButton and ScanController.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak
{
    public class Map_ANDROID_XBox360 : Map_CommonController
    {

        /*  Controller Map Table

        Controller Map/Type                     --------------- m_camera.controllerType = ControllerType.Android_XBox360; -----

        Left Analog Axis Horizontal             --------------- axis_LX = 1:            invertLX = false;
        Left Analog Axis Vertical               --------------- axis_LY = 2;            invertLY = true;
        
        Right Analog Axis Horizontal            --------------- axis_RX = 3;            invertRX = false;
        Right Analog Axis Vertical              --------------- axis_RY = 4;            invertRY = true;
        
        D-Pad Axis Horizontal                   --------------- axis_DX = 5;            invertDX = false;
        D-Pad Axis Vertical                     --------------- axis_DY = 6;            invertDY = true;
        
        Left Trigger ( Axis is 7 )              --------------- axis_LT = 7;            rangeLT = false;
        Left Trigger ( Axis is 9 )              --------------- axis_LT = 9;            rangeLT = true;
        Left Trigger ( Button is )              --------------- axis_LT = -1            Set Left Trigger button type dropdown to Button
        
        Right Trigger ( Axis is 8 )             --------------- axis_RT = 8;            rangeRT = false;
        Right Trigger ( Axis is 10 )            --------------- axis_RT = 10;           rangeRT = true;
        Right Trigger ( Button is )             --------------- axis_RT = -1            Set Right Trigger button type dropdown to Button
        
        Z-Axis                                  --------------- axis_RZ = -1            invertRZ = false;

        D-Pad Up                                --------------- button_DU = -1;
        D-Pad Down                              --------------- button_DD = -1;
        D-Pad Left                              --------------- button_DL = -1;
        D-Pad Right                             --------------- button_DR = -1;

        Left Trigger (button)                   --------------- button_LT = -1;

        Right Trigger (button                   --------------- button_RT = -1;

        A                                       --------------- button_A = 0;
        B                                       --------------- button_B = 1;
        X                                       --------------- button_X = 3;
        Y                                       --------------- button_Y = 4;

        Left Bumper (LB)                        --------------- button_LB = 6;

        Right Bumper (RB)                       --------------- button_RB = 7;

        Left Analog Stick Press (L3)            --------------- button_L3 = 13;

        Right Analog Stick Press (R3)           --------------- button_R3 = 14;

        Select                                  --------------- button_SEL = 10;

        Start                                   --------------- button_START = 11;

        Xbox Button                             --------------- button_SYS = 12; */

        private int axis_LX = 1;
        /// <summary>
        /// Each axis index becomes an axis name in MapController: "Joy" + player number + " Axis "
        /// + index. For player index 0 this one yields "Joy1 Axis 2". Input.GetAxisRaw can only
        /// read that name if it exists in the project's input settings.
        /// </summary>
        private int axis_LY = 2;
        private int axis_RX = 3;
        private int axis_RY = 4;

        /// <summary>
        /// D-pad axis indexes are turned into names only when dPadType is Axis or Dual. With
        /// Button, the D-pad would come from the button_D* codes instead.
        /// </summary>
        private int axis_DX = 5;
        private int axis_DY = 6;

        /// <summary>
        /// Trigger axis indexes get names for the Axis, Dual and Rocker trigger types. Otherwise
        /// m_axis_LT and m_axis_RT stay unset.
        /// </summary>
        private int axis_LT = 7;
        private int axis_RT = 8;

        /// <summary>
        /// Copied into m_invert*. When true, GetAxis negates the raw reading, so a raw 0.4 on the
        /// left vertical axis comes back as -0.4.
        /// </summary>
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRY = true;
        private bool invertRX = false;

        private bool invertDX = false;
        private bool invertDY = true;

        /// <summary>
        /// When true, GetAxis passes the trigger through RangeMapTriggerAxis, which maps a -1..1
        /// axis onto 0..1. Both are false here, so the raw trigger values are returned as they are.
        /// </summary>
        private bool rangeLT = false;
        private bool rangeRT = false;

        /// <summary>
        /// A value of -1 marks an input with no button. MapController skips it, so the matching
        /// m_button_* keeps its default KeyCode. With dPadType and triggerType both Axis, GetButton
        /// answers D-pad and trigger queries from the axes and never reads these codes.
        /// </summary>
        private int button_DU = -1;
        private int button_DD = -1;
        private int button_DL = -1;
        private int button_DR = -1;

        private int button_LT = -1;
        private int button_RT = -1;

        /// <summary>
        /// Button indexes are relative to this joystick. MapController adds 330 + (playerIndex + 1)
        /// * 20, so A at index 0 becomes KeyCode 350 for player index 0 and 370 for player index 1.
        /// </summary>
        private int button_A = 0;
        private int button_B = 1;
        private int button_X = 3;
        private int button_Y = 4;

        private int button_LB = 6;
        private int button_RB = 7;

        private int button_L3 = 13;
        private int button_R3 = 14;

        /// <summary>
        /// START, SEL and SYS are the only buttons for which a value of 20 or more is accepted and
        /// cast straight to a KeyCode. All three are under 20 here, so each gets the per-player
        /// offset like the other buttons.
        /// </summary>
        private int button_SEL = 10;
        private int button_START = 11;
        private int button_SYS = 12;

        /// <summary>
        /// These choose the source GetAxis and GetButton use for the D-pad and triggers. hasAxisRZ
        /// false leaves m_axis_RZ unset; GetAxis checks m_hasAxisRZ before reading it, so
        /// ControllerAxis.RZ returns 0 and axis_RZ is never used.
        /// </summary>
        private DPadType dPadType = DPadType.Axis;
        private TriggerType triggerType = TriggerType.Axis;
        private int axis_RZ = -1;
        private bool invertRZ = false;
        private bool hasAxisRZ = false;

        /// <summary>
        /// Field initializers have already run here, so MapController sees the values above. The
        /// threshold is stored for the base class, which compares trigger axis readings against it.
        /// </summary>
        public Map_ANDROID_XBox360 (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
        {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController (playerIndex);
        }

        protected override void MapController (int playerIndex)
        {
            // n is the 1-based joystick number used in axis and button names; player index 0 is
            // Joy1.
            int n = playerIndex + 1;
            {
                m_axis_LX = "Joy" + n + " Axis " + axis_LX;
                m_axis_LY = "Joy" + n + " Axis " + axis_LY;
                m_axis_RX = "Joy" + n + " Axis " + axis_RX;
                m_axis_RY = "Joy" + n + " Axis " + axis_RY;

                if (dPadType == DPadType.Axis || dPadType == DPadType.Dual)
                {
                    m_axis_DX = "Joy" + n + " Axis " + axis_DX;
                    m_axis_DY = "Joy" + n + " Axis " + axis_DY;
                }

                // Rocker is included because GetAxis also reads the trigger axes for that type,
                // taking the negative half for LT and the positive half for RT when ranged.
                if (triggerType == TriggerType.Axis || triggerType == TriggerType.Dual || triggerType == TriggerType.Rocker)
                {
                    m_axis_LT = "Joy" + n + " Axis " + axis_LT;
                    m_axis_RT = "Joy" + n + " Axis " + axis_RT;
                }

                // Skipped here because hasAxisRZ is false, so m_axis_RZ stays null.
                if (hasAxisRZ) { m_axis_RZ = "Joy" + n + " Axis " + axis_RZ; }
            }

            {
                // The base class can only read these m_ copies, not the private fields above, so a
                // setting takes effect only once it is copied here.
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
            }

            {
                // Each player owns a block of 20 codes starting at 350 for player index 0, which
                // is Unity's Joystick1Button0. Every button below uses this offset unless its
                // index is -1.
                if (button_LT >= 0)
                {
                    m_button_LT = (KeyCode)(330 + (playerIndex + 1) * 20 + button_LT);
                }

                if (button_RT >= 0)
                {
                    m_button_RT = (KeyCode)(330 + (playerIndex + 1) * 20 + button_RT);
                }

                // Worked example: for player index 1, LB index 6 gives 330 + 2 * 20 + 6 = 376.
                if (button_LB >= 0)
                {
                    m_button_LB = (KeyCode)(330 + (playerIndex + 1) * 20 + button_LB);
                }

                if (button_RB >= 0)
                {
                    m_button_RB = (KeyCode)(330 + (playerIndex + 1) * 20 + button_RB);
                }

                if (button_L3 >= 0)
                {
                    m_button_L3 = (KeyCode)(330 + (playerIndex + 1) * 20 + button_L3);
                }

                if (button_R3 >= 0)
                {
                    m_button_R3 = (KeyCode)(330 + (playerIndex + 1) * 20 + button_R3);
                }

                if (button_A >= 0)
                {
                    m_button_A = (KeyCode)(330 + (playerIndex + 1) * 20 + button_A);
                    // Confirm and Cancel are also kept as name strings, such as "Joy1 Button 0"
                    // for player index 0, and are returned by ButtonConfirm and ButtonCancel.
                    m_buttonConfirm = "Joy" + n + " Button " + button_A;
                }

                if (button_B >= 0)
                {
                    m_button_B = (KeyCode)(330 + (playerIndex + 1) * 20 + button_B);
                    m_buttonCancel = "Joy" + n + " Button " + button_B;
                }

                if (button_X >= 0)
                {
                    m_button_X = (KeyCode)(330 + (playerIndex + 1) * 20 + button_X);
                }

                if (button_Y >= 0)
                {
                    m_button_Y = (KeyCode)(330 + (playerIndex + 1) * 20 + button_Y);
                }

                if (button_DU >= 0)
                {
                    m_button_DU = (KeyCode)(330 + (playerIndex + 1) * 20 + button_DU);
                }

                if (button_DD >= 0)
                {
                    m_button_DD = (KeyCode)(330 + (playerIndex + 1) * 20 + button_DD);
                }

                if (button_DR >= 0)
                {
                    m_button_DR = (KeyCode)(330 + (playerIndex + 1) * 20 + button_DR);
                }

                if (button_DL >= 0)
                {
                    m_button_DL = (KeyCode)(330 + (playerIndex + 1) * 20 + button_DL);
                }

                // An index under 20 fits in the player's block: START 11 for player index 0 gives
                // 361. A value of 20 or more would be taken as a KeyCode as it stands, and would
                // be the same for every player.
                if (button_START < 20 && button_START >= 0)
                {
                    m_button_START = (KeyCode)(330 + (playerIndex + 1) * 20 + button_START);
                }
                else if (button_START >= 0)
                {
                    m_button_START = (KeyCode)button_START;
                }

                if (button_SEL < 20 && button_SEL >= 0)
                {
                    m_button_SEL = (KeyCode)(330 + (playerIndex + 1) * 20 + button_SEL);
                }
                else if (button_SEL >= 0)
                {
                    m_button_SEL = (KeyCode)button_SEL;
                }

                if (button_SYS < 20 && button_SYS >= 0)
                {
                    m_button_SYS = (KeyCode)(330 + (playerIndex + 1) * 20 + button_SYS);
                }
                else if (button_SYS >= 0)
                {
                    m_button_SYS = (KeyCode)button_SYS;
                }
            }
        }
    }
}

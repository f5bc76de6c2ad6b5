/*
 * Supplies one fixed controller layout to Map_CommonController for a single player. The
 * constructor records the map type and trigger threshold, then MapController converts the private
 * indexes into what the base class reads: Input Manager axis names, Unity KeyCodes offset into the
 * player's joystick button block, and copies of the invert, range and type flags. Sticks, D-pad
 * and triggers are read as axes. Select is given as a value of 20 or more, so it becomes a raw
 * KeyCode rather than a joystick button. Queries afterwards go through the base class's GetAxis,
 * GetButton and ScanController.
 */
using UnityEngine;

namespace LanbeTra.ControlFreak
{
    public class Map_ANDROID_nVidiaShield : Map_CommonController
    {

        /*  Controller Map Table

        Controller Map/Type                     --------------- m_camera.controllerType = ControllerType.Android_nVidiaShield; -----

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
        X                                       --------------- button_X = 2;
        Y                                       --------------- button_Y = 3;

        Left Bumper (LB)                        --------------- button_LB = 4;

        Right Bumper (RB)                       --------------- button_RB = 5;

        Left Analog Stick Press (L3)            --------------- button_L3 = 8;

        Right Analog Stick Press (R3)           --------------- button_R3 = 9;

        Select                                  --------------- button_SEL = 27;

        Start                                   --------------- button_START = 10;

        Home                                    --------------- button_SYS = -1; 
        */

        private int axis_LX = 1;
        /// <summary>
        /// Axis indexes are not read directly. MapController builds "Joy" + player number + " Axis
        /// " + index, so this one becomes "Joy2 Axis 2" for player index 1.
        /// </summary>
        private int axis_LY = 2;
        private int axis_RX = 3;
        private int axis_RY = 4;

        /// <summary>
        /// Named only for Axis or Dual D-pad types. The Axis type here makes GetButton derive D-pad
        /// directions from these two axes.
        /// </summary>
        private int axis_DX = 5;
        private int axis_DY = 6;

        /// <summary>
        /// Named for the Axis, Dual and Rocker trigger types. The base class compares the readings
        /// against triggerThreshold to decide whether LT or RT is pressed.
        /// </summary>
        private int axis_LT = 7;
        private int axis_RT = 8;

        /// <summary>
        /// Inverted axes are negated by GetAxis. With invertDY true, a raw -1 on axis 6 reads as
        /// +1, which the base class treats as D-pad up.
        /// </summary>
        private bool invertLX = false;
        private bool invertLY = true;
        private bool invertRY = true;
        private bool invertRX = false;

        private bool invertDX = false;
        private bool invertDY = true;

        /// <summary>
        /// False keeps the raw trigger readings. True would route them through RangeMapTriggerAxis,
        /// which maps -1..1 to 0..1.
        /// </summary>
        private bool rangeLT = false;
        private bool rangeRT = false;

        /// <summary>
        /// -1 means no button for that input. MapController skips these, leaving the base class's
        /// key codes at their defaults, which the Axis D-pad and trigger types do not consult.
        /// </summary>
        private int button_DU = -1;
        private int button_DD = -1;
        private int button_DL = -1;
        private int button_DR = -1;

        private int button_LT = -1;
        private int button_RT = -1;

        /// <summary>
        /// For player index 0, X at index 2 becomes KeyCode 330 + 20 + 2 = 352; for player index 1
        /// it becomes 372.
        /// </summary>
        private int button_A = 0;
        private int button_B = 1;
        private int button_X = 2;
        private int button_Y = 3;

        private int button_LB = 4;
        private int button_RB = 5;

        private int button_L3 = 8;
        private int button_R3 = 9;

        /// <summary>
        /// 27 is 20 or more, so MapController casts it straight to KeyCode 27 instead of adding the
        /// player offset. The Select code is therefore the same for every player index.
        /// </summary>
        private int button_SEL = 27;
        private int button_START = 10;  // 10 = Menu     11 = Back
        /// <summary>
        /// -1 skips mapping, so m_button_SYS keeps its default KeyCode and GetButton for SYSTEM
        /// reads that default.
        /// </summary>
        private int button_SYS = -1;

        /// <summary>
        /// Axis for both D-pad and triggers means directions and trigger presses come from axes.
        /// hasAxisRZ false makes GetAxis return 0 for RZ without touching m_axis_RZ.
        /// </summary>
        private DPadType dPadType = DPadType.Axis;
        private TriggerType triggerType = TriggerType.Axis;
        private int axis_RZ = -1;
        private bool invertRZ = false;
        private bool hasAxisRZ = false;

        /// <summary>
        /// MapController runs after the map type and threshold are stored. The private field
        /// initializers have already run, so the mapping uses the values above.
        /// </summary>
        public Map_ANDROID_nVidiaShield (ControllerMapType controllerType, int playerIndex, float triggerThreshold)
        {
            this.controllerType = controllerType;
            this.triggerThreshold = triggerThreshold;
            MapController (playerIndex);

        }

        protected override void MapController (int playerIndex)
        {
            // The joystick number in names is 1-based: player index 0 maps to "Joy1".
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

                // Rocker also gets trigger axis names, because GetAxis reads m_axis_LT and
                // m_axis_RT for that type.
                if (triggerType == TriggerType.Axis || triggerType == TriggerType.Dual || triggerType == TriggerType.Rocker)
                {
                    m_axis_LT = "Joy" + n + " Axis " + axis_LT;
                    m_axis_RT = "Joy" + n + " Axis " + axis_RT;
                }

                // hasAxisRZ is false, so m_axis_RZ stays null and GetAxis never passes it to
                // Input.GetAxisRaw.
                if (hasAxisRZ) { m_axis_RZ = "Joy" + n + " Axis " + axis_RZ; }
            }

            {
                // The base class reads only these m_ fields, so the private settings above matter
                // only once copied here.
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
                // Per-player offset: 330 + (playerIndex + 1) * 20 puts player index 0 at 350 and
                // gives each player 20 codes.
                if (button_LT >= 0)
                {
                    m_button_LT = (KeyCode)(330 + (playerIndex + 1) * 20 + button_LT);
                }

                if (button_RT >= 0)
                {
                    m_button_RT = (KeyCode)(330 + (playerIndex + 1) * 20 + button_RT);
                }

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
                    // Besides the KeyCode, A and B are stored as name strings such as "Joy1 Button
                    // 0" and "Joy1 Button 1", returned by ButtonConfirm and ButtonCancel.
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

                // START index 10 is under 20, so it is offset: player index 0 gives 360, player
                // index 1 gives 380.
                if (button_START < 20 && button_START >= 0)
                {
                    m_button_START = (KeyCode)(330 + (playerIndex + 1) * 20 + button_START);
                }
                else if (button_START >= 0)
                {
                    m_button_START = (KeyCode)button_START;
                }

                // With SEL at 27 the first test fails and the second branch assigns KeyCode 27
                // unchanged.
                if (button_SEL < 20 && button_SEL >= 0)
                {
                    m_button_SEL = (KeyCode)(330 + (playerIndex + 1) * 20 + button_SEL);
                }
                else if (button_SEL >= 0)
                {
                    m_button_SEL = (KeyCode)button_SEL;
                }

                // SYS is -1, so neither branch runs and m_button_SYS is left unassigned.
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

/*
 * Holds a mapped controller's axis names, key codes, invert and range flags and input-source
 * types, and answers game queries through Unity's Input class. Subclasses fill the m_ fields in
 * MapController; GetAxis and GetButton then choose a source for each control. The D-pad and
 * trigger types decide whether a direction or trigger is read from an axis or from a key, and the
 * two methods call each other to turn axis readings into button states and key states into axis
 * values. Axis D-pads and analog triggers have no key-down events, so ScanController derives down
 * and up edges on each call, GetCachedButtonEvent returns them, and ResetControllerCache clears
 * them.
 */
using UnityEngine;
using LanbeTra;
using LanbeTra.FUtility;

namespace LanbeTra.ControlFreak
{
    /// <summary>
    /// A subclass must assign the m_ fields before any query. Every lookup reads them, and any it
    /// leaves unassigned keep their default values.
    /// </summary>
    public abstract class Map_CommonController
    {
        /// <summary>
        /// Button name strings such as "Joy1 Button 0", returned unchanged by ButtonConfirm and
        /// ButtonCancel; they are null if the subclass never sets them.
        /// </summary>
        protected string m_buttonConfirm;
        protected string m_buttonCancel;
        protected ControllerMapType controllerType;

        /// <summary>
        /// Axis names passed to Input.GetAxisRaw. Each is read only when its type or flag puts it
        /// in use; for example, m_axis_RZ is read only when m_hasAxisRZ is true.
        /// </summary>
        protected string m_axis_LX;
        protected string m_axis_LY;
        protected string m_axis_RX;
        protected string m_axis_RY;
        protected string m_axis_RZ;
        protected string m_axis_DX;
        protected string m_axis_DY;
        protected string m_axis_LT;
        protected string m_axis_RT;

        /// <summary>
        /// When set, GetAxis returns the negated raw value for that axis.
        /// </summary>
        protected bool m_invertLX;
        protected bool m_invertLY;
        protected bool m_invertRX;
        protected bool m_invertRY;
        protected bool m_invertRZ;
        protected bool m_invertDX;
        protected bool m_invertDY;

        /// <summary>
        /// With an Axis or Dual trigger, these make GetAxis remap the trigger from -1..1 to 0..1.
        /// With a Rocker trigger, they select the half-axis reading instead.
        /// </summary>
        protected bool m_rangeLT;
        protected bool m_rangeRT;

        /// <summary>
        /// Codes for Input.GetKey, GetKeyDown and GetKeyUp. The D-pad and trigger codes are read
        /// only when the D-pad or trigger type selects keys.
        /// </summary>
        protected KeyCode m_button_DU;
        protected KeyCode m_button_DR;
        protected KeyCode m_button_DD;
        protected KeyCode m_button_DL;

        protected KeyCode m_button_LT;
        protected KeyCode m_button_RT;

        protected KeyCode m_button_LB;
        protected KeyCode m_button_RB;

        protected KeyCode m_button_L3;
        protected KeyCode m_button_R3;

        protected KeyCode m_button_A;
        protected KeyCode m_button_B;
        protected KeyCode m_button_X;
        protected KeyCode m_button_Y;

        protected KeyCode m_button_START;
        protected KeyCode m_button_SEL;
        protected KeyCode m_button_SYS;

        /// <summary>
        /// For the D-pad, Axis reads only the axes and Button only the keys. Dual takes axis values
        /// in GetAxis but key states in GetButton. m_triggerType works the same way, except that
        /// Dual triggers use the axes in both methods, and Rocker reads axes in GetAxis but makes
        /// GetButton return false.
        /// </summary>
        protected bool m_hasAxisRZ;
        protected DPadType m_dPadType;
        protected TriggerType m_triggerType;

        /// <summary>
        /// A trigger counts as pressed only when its GetAxis value is strictly greater than this.
        /// D-pad axes do not use it.
        /// </summary>
        protected float triggerThreshold;

        /// <summary>
        /// The down and up events stay true from the ScanController call that saw the change until
        /// the next call. downState holds the pressed state seen by the last scan. initLT and
        /// initRT latch once a ranged trigger has reported a nonzero value.
        /// </summary>
        protected bool upEventLT;
        protected bool upEventRT;
        protected bool downEventLT;
        protected bool downEventRT;
        protected bool downStateLT;
        protected bool downStateRT;
        protected bool initLT;
        protected bool initRT;

        /// <summary>
        /// Called from each subclass constructor to fill the m_ fields for one player index.
        /// </summary>
        protected abstract void MapController (int playerIndex);

        protected Map_CommonController ()
        {
        }


        /// <summary>
        /// Returns the left stick's axis name, not a reading; the value is null until a subclass
        /// sets it.
        /// </summary>
        public string AxisHorizontal
        {
            get
            {
                return m_axis_LX;
            }
        }

        public string AxisVertical
        {
            get
            {
                return m_axis_LY;
            }
        }

        /// <summary>
        /// Returns the string set by the subclass, without the KeyCode form used by GetButton.
        /// </summary>
        public string ButtonConfirm
        {
            get
            {
                return m_buttonConfirm;
            }
        }

        public string ButtonCancel
        {
            get
            {
                return m_buttonCancel;
            }
        }

        /// <summary>
        /// D-pad edge flags, with the same lifetimes as the trigger flags: events last until the
        /// next ScanController call, and states persist between calls.
        /// </summary>
        protected bool upEventDU;
        protected bool upEventDD;
        protected bool upEventDR;
        protected bool upEventDL;

        protected bool downEventDU;
        protected bool downEventDD;
        protected bool downEventDR;
        protected bool downEventDL;

        protected bool downStateDU;
        protected bool downStateDD;
        protected bool downStateDR;
        protected bool downStateDL;

        /// <summary>
        /// ScanController() is a synchronization method to ensure analog triggers and D-Pads events will only occur
        /// once per frame with the initial axis value change.  It is helpful to call this at the beginning of update,
        /// in case your trigger input events are called multiple times per update hence changing target pose multiple times per update
        /// when only one is expected per frame.
        /// </summary>
        public void ScanController ()
        {
            // Events are cleared first so each lasts exactly one scan. Without this, a single
            // press would keep reporting DownFrame on later scans.
            downEventLT = false;
            upEventLT = false;
            downEventRT = false;
            upEventRT = false;

            upEventDU = false;
            downEventDU = false;
            upEventDD = false;
            downEventDD = false;
            upEventDR = false;
            downEventDR = false;
            upEventDL = false;
            downEventDL = false;

            bool isPressed = false;

            // For Axis or Dual triggers this compares GetAxis(LT) against triggerThreshold; for
            // Button it reads the key. For Rocker, GetButton returns false, so no LT or RT events
            // are raised.
            isPressed = GetButton (ControllerButton.LT, ButtonAction.Pressed);
            if (isPressed)
            {
                // Only a change from released to pressed raises the event. Example with threshold
                // 0.5: readings 0.1, 0.8, 0.9, 0.2 on four scans give a down event on the second
                // scan and an up event on the fourth.
                if (!downStateLT)
                {
                    downStateLT = true;
                    downEventLT = true;
                }
            }
            else
            {
                if (downStateLT)
                {
                    downStateLT = false;
                    upEventLT = true;
                }
            }

            // RT uses the same edge logic as LT, with its own state, so each trigger's events are
            // independent.
            isPressed = GetButton (ControllerButton.RT, ButtonAction.Pressed);

            if (isPressed)
            {
                if (!downStateRT)
                {
                    downStateRT = true;
                    downEventRT = true;
                }
            }
            else
            {
                if (downStateRT)
                {
                    downStateRT = false;
                    upEventRT = true;
                }
            }

            // With an Axis D-pad, up means DY above 0 after inversion, so a raw -1 on an inverted
            // DY axis counts as up. With Button or Dual, the key state is used.
            isPressed = GetButton (ControllerButton.DU, ButtonAction.Pressed);

            if (isPressed)
            {
                if (!downStateDU)
                {
                    downStateDU = true;
                    downEventDU = true;
                }
            }
            else
            {
                if (downStateDU)
                {
                    downStateDU = false;
                    upEventDU = true;
                }
            }

            isPressed = GetButton (ControllerButton.DD, ButtonAction.Pressed);

            if (isPressed)
            {
                if (!downStateDD)
                {
                    downStateDD = true;
                    downEventDD = true;
                }
            }
            else
            {
                if (downStateDD)
                {
                    downStateDD = false;
                    upEventDD = true;
                }
            }

            isPressed = GetButton (ControllerButton.DR, ButtonAction.Pressed);

            if (isPressed)
            {
                if (!downStateDR)
                {
                    downStateDR = true;
                    downEventDR = true;
                }
            }
            else
            {
                if (downStateDR)
                {
                    downStateDR = false;
                    upEventDR = true;
                }
            }

            isPressed = GetButton (ControllerButton.DL, ButtonAction.Pressed);

            if (isPressed)
            {
                if (!downStateDL)
                {
                    downStateDL = true;
                    downEventDL = true;
                }
            }
            else
            {
                if (downStateDL)
                {
                    downStateDL = false;
                    upEventDL = true;
                }
            }


        }

        /// <summary>
        /// Clears every cached state and re-arms the ranged-trigger latches. A control still held
        /// at the next ScanController call then produces a fresh down event, and a ranged trigger
        /// reads 0 until it next reports a nonzero value.
        /// </summary>
        public void ResetControllerCache ()
        {
            initLT = false;
            initRT = false;

            downEventLT = false;
            upEventLT = false;
            downStateLT = false;

            downEventRT = false;
            upEventRT = false;
            downStateRT = false;

            upEventDU = false;
            downEventDU = false;
            downStateDU = false;

            upEventDD = false;
            downEventDD = false;
            downStateDD = false;

            upEventDR = false;
            downEventDR = false;
            downStateDR = false;

            upEventDL = false;
            downEventDL = false;
            downStateDL = false;
        }

        public ControllerMapType GetControllerType ()
        {
            return controllerType;
        }

        /// <summary>
        /// True only when the given type equals the one stored by the subclass constructor.
        /// </summary>
        public bool CompareControllerType (ControllerMapType mapType)
        {
            if (mapType == controllerType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a signed reading for one axis. Stick axes are read raw and negated when
        /// inverted; D-pad and trigger axes depend on their types.
        /// </summary>
        public float GetAxis (ControllerAxis axis)
        {
            // Stays 0 for RZ without an axis, for D-pad or trigger types that match no branch, and
            // for any axis value the switch does not handle.
            float fAxis = 0.0f;

            switch (axis)
            {
                case ControllerAxis.LX:
                    // Example: with m_invertLX set, a raw reading of 0.7 is returned as -0.7.
                    if (!m_invertLX)
                    {
                        fAxis = Input.GetAxisRaw (m_axis_LX);
                    }
                    else
                    {
                        fAxis = -Input.GetAxisRaw (m_axis_LX);
                    }
                    break;
                case ControllerAxis.LY:
                    if (!m_invertLY)
                    {
                        fAxis = Input.GetAxisRaw (m_axis_LY);
                    }
                    else
                    {
                        fAxis = -Input.GetAxisRaw (m_axis_LY);
                    }
                    break;
                case ControllerAxis.RX:
                    if (!m_invertRX)
                    {
                        fAxis = Input.GetAxisRaw (m_axis_RX);
                    }
                    else
                    {
                        fAxis = -Input.GetAxisRaw (m_axis_RX);
                    }
                    break;
                case ControllerAxis.RY:
                    if (!m_invertRY)
                    {
                        fAxis = Input.GetAxisRaw (m_axis_RY);
                    }
                    else
                    {
                        fAxis = -Input.GetAxisRaw (m_axis_RY);
                    }
                    break;
                // m_hasAxisRZ guards the read, so an unset m_axis_RZ is never passed to
                // Input.GetAxisRaw.
                case ControllerAxis.RZ:
                    if (m_hasAxisRZ)
                    {
                        if (!m_invertRZ)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_RZ);
                        }
                        else
                        {
                            fAxis = -Input.GetAxisRaw (m_axis_RZ);
                        }
                    }
                    break;
                case ControllerAxis.DX:
                    // Axis and Dual D-pads read the axis. A Button D-pad builds -1, 0 or 1 from
                    // its keys.
                    if (m_dPadType == DPadType.Axis || m_dPadType == DPadType.Dual)
                    {
                        if (!m_invertDX)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_DX);
                        }
                        else
                        {
                            fAxis = -Input.GetAxisRaw (m_axis_DX);
                        }
                    }
                    else if (m_dPadType == DPadType.Button)
                    {
                        // Right is checked before left, so with both held DX is 1.0. The DY case
                        // below likewise favours up over down.
                        if (GetButton (ControllerButton.DR, ButtonAction.Pressed))
                        {
                            fAxis = 1.0f;
                        }
                        else if (GetButton (ControllerButton.DL, ButtonAction.Pressed))
                        {
                            fAxis = -1.0f;
                        }
                    }
                    break;
                case ControllerAxis.DY:
                    if (m_dPadType == DPadType.Axis || m_dPadType == DPadType.Dual)
                    {
                        if (!m_invertDY)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_DY);
                        }
                        else
                        {
                            fAxis = -Input.GetAxisRaw (m_axis_DY);
                        }
                    }
                    else if (m_dPadType == DPadType.Button)
                    {
                        if (GetButton (ControllerButton.DU, ButtonAction.Pressed))
                        {
                            fAxis = 1.0f;
                        }
                        else if (GetButton (ControllerButton.DD, ButtonAction.Pressed))
                        {
                            fAxis = -1.0f;
                        }
                    }
                    break;
                case ControllerAxis.LT:
                    // Axis and Dual triggers read the axis, ranged if m_rangeLT is set. A Button
                    // trigger gives 1.0 while its key is held and 0 otherwise.
                    if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.Dual)
                    {
                        if (!m_rangeLT)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_LT);
                        }
                        else
                        {
                            fAxis = RangeMapTriggerAxis (Input.GetAxisRaw (m_axis_LT), ControllerAxis.LT);
                        }
                    }
                    else if (m_triggerType == TriggerType.Button)
                    {
                        if (GetButton (ControllerButton.LT, ButtonAction.Pressed))
                        {
                            fAxis = 1.0f;
                        }
                    }
                    else if (m_triggerType == TriggerType.Rocker)
                    {
                        // A Rocker trigger without range returns the raw axis, negative values
                        // included.
                        if (!m_rangeLT)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_LT);
                        }
                        else
                        {
                            // A ranged rocker uses only the negative half for LT: a raw -0.6 gives
                            // 0.6, and any positive raw value gives 0.
                            float fRaw = Input.GetAxisRaw (m_axis_LT);
                            if (fRaw < 0.0f)
                            {
                                fAxis = -fRaw;
                            }
                            else
                            {
                                fAxis = 0.0f;
                            }
                        }
                    }
                    break;
                case ControllerAxis.RT:
                    if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.Dual)
                    {
                        if (!m_rangeRT)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_RT);
                        }
                        else
                        {
                            fAxis = RangeMapTriggerAxis (Input.GetAxisRaw (m_axis_RT), ControllerAxis.RT);
                        }
                    }
                    else if (m_triggerType == TriggerType.Button)
                    {
                        if (GetButton (ControllerButton.RT, ButtonAction.Pressed))
                        {
                            fAxis = 1.0f;
                        }
                    }
                    else if (m_triggerType == TriggerType.Rocker)
                    {
                        if (!m_rangeRT)
                        {
                            fAxis = Input.GetAxisRaw (m_axis_RT);
                        }
                        else
                        {
                            // RT uses the positive half: a raw 0.6 gives 0.6, and a raw -0.6 gives
                            // 0.
                            float fRaw = Input.GetAxisRaw (m_axis_RT);
                            if (fRaw > 0.0f)
                            {
                                fAxis = fRaw;
                            }
                            else
                            {
                                fAxis = 0.0f;
                            }
                        }
                    }
                    break;
            }

            return fAxis;
        }

        /// <summary>
        /// Face, shoulder, stick and menu buttons always read their KeyCodes. D-pad directions use
        /// cached axis events for an Axis D-pad and keys for Button or Dual. Triggers use cached
        /// axis events for Axis or Dual and keys for Button. Any other type leaves the switch and
        /// returns false.
        /// </summary>
        public bool GetButton (ControllerButton button, ButtonAction buttonAction)
        {
            switch (button)
            {
                case ControllerButton.LB:
                    return GetButton (m_button_LB, buttonAction);
                case ControllerButton.RB:
                    return GetButton (m_button_RB, buttonAction);
                case ControllerButton.A:
                    return GetButton (m_button_A, buttonAction);
                case ControllerButton.B:
                    return GetButton (m_button_B, buttonAction);
                case ControllerButton.X:
                    return GetButton (m_button_X, buttonAction);
                case ControllerButton.Y:
                    return GetButton (m_button_Y, buttonAction);
                case ControllerButton.L3:
                    return GetButton (m_button_L3, buttonAction);
                case ControllerButton.R3:
                    return GetButton (m_button_R3, buttonAction);
                case ControllerButton.START:
                    return GetButton (m_button_START, buttonAction);
                case ControllerButton.SELECT:
                    return GetButton (m_button_SEL, buttonAction);
                case ControllerButton.SYSTEM:
                    return GetButton (m_button_SYS, buttonAction);
                // The calls between GetAxis and GetButton end after one round trip. For an Axis
                // D-pad this path reaches GetAxis, which reads the raw axis; for Button, GetAxis
                // comes back here and reads a key.
                case ControllerButton.DU:
                    if (m_dPadType == DPadType.Axis)
                    {
                        return GetCachedButtonEvent (ControllerButton.DU, buttonAction);
                    }
                    else if (m_dPadType == DPadType.Button || m_dPadType == DPadType.Dual)
                    {
                        return GetButton (m_button_DU, buttonAction);
                    }
                    else
                    {
                        break;
                    }
                case ControllerButton.DD:
                    if (m_dPadType == DPadType.Axis)
                    {
                        return GetCachedButtonEvent (ControllerButton.DD, buttonAction);
                    }
                    else if (m_dPadType == DPadType.Button || m_dPadType == DPadType.Dual)
                    {
                        return GetButton (m_button_DD, buttonAction);
                    }
                    else
                    {
                        break;
                    }
                case ControllerButton.DL:
                    if (m_dPadType == DPadType.Axis)
                    {
                        return GetCachedButtonEvent (ControllerButton.DL, buttonAction);
                    }
                    else if (m_dPadType == DPadType.Button || m_dPadType == DPadType.Dual)
                    {
                        return GetButton (m_button_DL, buttonAction);
                    }
                    else
                    {
                        break;
                    }
                case ControllerButton.DR:
                    if (m_dPadType == DPadType.Axis)
                    {
                        return GetCachedButtonEvent (ControllerButton.DR, buttonAction);
                    }
                    else if (m_dPadType == DPadType.Button || m_dPadType == DPadType.Dual)
                    {
                        return GetButton (m_button_DR, buttonAction);
                    }
                    else
                    {
                        break;
                    }
                // Trigger types Axis and Dual both use the cached axis path here, unlike Dual
                // D-pads, which use keys.
                case ControllerButton.LT:
                    if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.Dual)
                    {
                        return GetCachedButtonEvent (ControllerButton.LT, buttonAction);
                    }
                    else if (m_triggerType == TriggerType.Button)
                    {
                        return GetButton (m_button_LT, buttonAction);
                    }
                    else
                    {
                        break;
                    }
                case ControllerButton.RT:
                    if (m_triggerType == TriggerType.Axis || m_triggerType == TriggerType.Dual)
                    {
                        return GetCachedButtonEvent (ControllerButton.RT, buttonAction);
                    }
                    else if (m_triggerType == TriggerType.Button)
                    {
                        return GetButton (m_button_RT, buttonAction);
                    }
                    else
                    {
                        break;
                    }
            }

            // Reached by the D-pad or trigger cases when their type has no branch, including
            // Rocker triggers.
            return false;
        }

        /// <summary>
        /// Wraps Input.GetKey, GetKeyDown and GetKeyUp. Any action other than DownFrame or UpFrame
        /// is treated as Pressed.
        /// </summary>
        protected bool GetButton (KeyCode buttonCode, ButtonAction action)
        {
            switch (action)
            {
                case ButtonAction.Pressed:
                    return Input.GetKey (buttonCode);
                case ButtonAction.DownFrame:
                    return Input.GetKeyDown (buttonCode);
                case ButtonAction.UpFrame:
                    return Input.GetKeyUp (buttonCode);
                default:
                    return Input.GetKey (buttonCode);
            }
        }

        /// <summary>
        /// Answers button queries for controls read from axes. DownFrame and UpFrame return the
        /// edges recorded by the last ScanController call, so they stay false unless ScanController
        /// runs. Pressed and any other action read the axis live.
        /// </summary>
        protected bool GetCachedButtonEvent (ControllerButton button, ButtonAction buttonAction)
        {
            switch (button)
            {
                case ControllerButton.LT:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventLT;
                        case ButtonAction.UpFrame:
                            return upEventLT;
                        default:
                            // With a threshold of 0.5, a reading of exactly 0.5 is not pressed and
                            // 0.51 is.
                            return GetAxis (ControllerAxis.LT) > triggerThreshold;
                    }
                case ControllerButton.RT:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventRT;
                        case ButtonAction.UpFrame:
                            return upEventRT;
                        default:
                            return GetAxis (ControllerAxis.RT) > triggerThreshold;
                    }
                case ControllerButton.DU:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventDU;
                        case ButtonAction.UpFrame:
                            return upEventDU;
                        default:
                            // D-pad directions use no threshold: any DY value above 0 is up and
                            // any value below 0 is down.
                            return GetAxis (ControllerAxis.DY) > 0;
                    }
                case ControllerButton.DD:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventDD;
                        case ButtonAction.UpFrame:
                            return upEventDD;
                        default:
                            return GetAxis (ControllerAxis.DY) < 0;
                    }
                case ControllerButton.DL:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventDL;
                        case ButtonAction.UpFrame:
                            return upEventDL;
                        default:
                            return GetAxis (ControllerAxis.DX) < 0;
                    }
                case ControllerButton.DR:
                    switch (buttonAction)
                    {
                        case ButtonAction.DownFrame:
                            return downEventDR;
                        case ButtonAction.UpFrame:
                            return upEventDR;
                        default:
                            return GetAxis (ControllerAxis.DX) > 0;
                    }
            }
            return false;
        }

        /// <summary>
        /// Maps a trigger axis from -1..1 to 0..1: raw -1 gives 0, raw 0 gives 0.5 and raw 1 gives
        /// 1. Until the axis first reports a nonzero value the result is 0, because a raw 0 from an
        /// untouched trigger would otherwise read as 0.5, half pressed.
        /// </summary>
        protected float RangeMapTriggerAxis (float axisValue, ControllerAxis triggerAxis)
        {
            switch (triggerAxis)
            {
                case ControllerAxis.LT:
                    // The latch is set by the first nonzero reading and cleared only by
                    // ResetControllerCache. After that, a raw 0 maps to 0.5.
                    if (!initLT)
                    {
                        if (axisValue != 0)
                        {
                            initLT = true;
                        }
                    }

                    if (initLT)
                    {
                        return (axisValue + 1) / 2;
                    }
                    else
                    {
                        return 0;
                    }
                case ControllerAxis.RT:
                    if (!initRT)
                    {
                        if (axisValue != 0)
                        {
                            initRT = true;
                        }
                    }

                    if (initRT)
                    {
                        return (axisValue + 1) / 2;
                    }
                    else
                    {
                        return 0;
                    }
            }
            // Any axis other than LT or RT returns 0.
            return 0.0f;
        }

    }
}

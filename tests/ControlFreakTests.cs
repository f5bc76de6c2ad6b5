using System.Collections.Generic;
using LanbeTra.ControlFreak;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandIn;
using Xunit;
using CF = LanbeTra.ControlFreak.ControlFreak;

namespace Tests
{
    public class ControlFreakTests : GameTest
    {
        /// <summary>
        /// The Windows name of an Xbox 360 pad, which the tests expect to map to WIN8_XBox360 with
        /// confirm on Joy1 Button 0.
        /// </summary>
        private const string XBOX = "Controller (XBOX 360 For Windows)";

        /// <summary>Plugs the pads and lets the plug check make their maps, as the game's loop does.</summary>
        private static void Plug(params string[] names)
        {
            // With no names this unplugs every pad, as the end of the map test reads.
            Engine.PlugJoysticks(names);
            Step();
            Step();
        }

        private static void Step()
        {
            // The frame comes first so that the controller update compares the input just set
            // against the previous update, which is how the down and up edges after a Step arise.
            Engine.Frame();
            CF.UpdateControllers();
        }

        [Fact]
        public void MapChoiceFollowsThePadNameOnEachPlatform()
        {
            // A zero interval lets the plug check run on the frames each Plug steps through, so
            // every replug in this test is seen before its assertions.
            CF.SetPlugCheckInterval(0f);

            Plug(XBOX);
            Assert.Equal(ControllerMapType.WIN8_XBox360, CF.GetControllerType(Player.P01));
            Assert.Equal("Joy1 Button 0", CF.GetIdentifierButtonConfirm());
            Plug("PLAYSTATION(R)3 Controller");
            Assert.Equal("Joy1 Axis 1", CF.GetIdentifierAxisHorizontal());

            // With two pads the first name goes to P01 and the second to P02. The lower-case Xbox
            // name still maps to WIN8_XBox360 for P02, so name matching ignores case. The unknown
            // pad gets the Unknown map, which confirms on Button 1.
            Plug("Some Pad", "controller (xbox 360 for windows)");
            Assert.Equal(ControllerMapType.Unknown, CF.GetControllerType(Player.P01));
            Assert.Equal("Joy1 Button 1", CF.GetIdentifierButtonConfirm());
            Assert.Equal(ControllerMapType.WIN8_XBox360, CF.GetControllerType(Player.P02));

            // The platform is set first, and the parameters passed next decide the Android and OSX
            // maps for every pad plugged after them.
            Engine.Platform = RuntimePlatform.Android;
            CF.SetPlatformParameters(WindowsVersion.Win8, AndroidVersion.Google, AndroidBTHD.MogaProB);
            Plug("Samsung Game Pad EI-GP20");
            Assert.Equal(ControllerMapType.ANDROID_SamsungGamePad, CF.GetControllerType(Player.P01));
            Assert.Equal("Joy1 Axis 1", CF.GetIdentifierAxisHorizontal());
            Plug("BT HD");
            // BT HD takes the MogaProB choice passed to SetPlatformParameters.
            Assert.Equal(ControllerMapType.ANDROID_MogaProB, CF.GetControllerType(Player.P01));
            Assert.Equal("Joy1 Button 1", CF.GetIdentifierButtonCancel());
            // Only one pad is plugged, so P02 has no map.
            Assert.Equal(ControllerMapType.None, CF.GetControllerType(Player.P02));
            Plug("Xbox 360 Wireless Receiver");
            Assert.Equal("Joy1 Button 0", CF.GetIdentifierButtonConfirm());

            Engine.Platform = RuntimePlatform.OSXPlayer;
            CF.SetPlatformParameters(WindowsVersion.Win8, AndroidVersion.Google, AndroidBTHD.MogaProB);
            // On OSX even an empty name maps to OSX_XBox360.
            Plug("");
            Assert.Equal(ControllerMapType.OSX_XBox360, CF.GetControllerType(Player.P01));
            Plug("Moga Pro HID");
            Assert.Equal(ControllerMapType.OSX_MogaProB, CF.GetControllerType(Player.P01));

            // Once no pad is left, the connection flag drops, P01's map goes back to None and the
            // identifiers read null.
            Plug();
            Assert.False(CF.GetControllerConnection());
            Assert.Equal(ControllerMapType.None, CF.GetControllerType(Player.P01));
            Assert.Null(CF.GetIdentifierAxisHorizontal());
        }

        [Fact]
        public void SticksReadInvertedThroughEachDeadzoneAndCentredWithoutAPad()
        {
            Plug(XBOX);
            Engine.SetAxis("Joy1 Axis 1", 0.3f);
            Engine.SetAxis("Joy1 Axis 2", -0.4f);
            // LY reads Axis 2 inverted, so -0.4 gives 0.4.
            Assert.Equal(0.4f, CF.GetAxis(ControllerAxis.LY, Player.P01), 4);

            CF.SetDeadzone(DeadzoneType.CircularMap, 0.25f);
            // CircularMap rescales the stick's length past the deadzone. (0.3, 0.4) has length
            // 0.5, which maps to (0.5 − 0.25) / (1 − 0.25) = 1/3 along the direction (0.6, 0.8),
            // giving (0.2, 0.2667).
            Vector2 mapped = CF.GetJoystick(ControllerStick.LeftStick, Player.P01);
            Assert.Equal(0.2f, mapped.x, 4);
            Assert.Equal(0.2667f, mapped.y, 4);

            Engine.SetAxis("Joy1 Axis 1", 0.2f);
            Engine.SetAxis("Joy1 Axis 2", -0.1f);
            // (0.2, 0.1) has length about 0.224, under 0.25, so it reads centred.
            Assert.Equal(Vector2.zero, CF.GetJoystick(ControllerStick.LeftStick, Player.P01));
            CF.SetDeadzone(DeadzoneType.CircularClip, 0.25f);
            Assert.Equal(Vector2.zero, CF.GetJoystick(ControllerStick.LeftStick, Player.P01));
            Engine.SetAxis("Joy1 Axis 2", -0.6f);
            // (0.2, 0.6) has length about 0.632, past the deadzone, so CircularClip passes it
            // unchanged.
            Assert.Equal(new Vector2(0.2f, 0.6f), CF.GetJoystick(ControllerStick.LeftStick, Player.P01));
            CF.SetDeadzone(DeadzoneType.AxialClip, 0.25f);
            // AxialClip tests each axis on its own: x at 0.2 is under 0.25 and drops to 0, while y
            // at 0.6 stays.
            Assert.Equal(new Vector2(0f, 0.6f), CF.GetJoystick(ControllerStick.LeftStick, Player.P01));

            // A player with no pad reads a centred stick, whatever the deadzone.
            Assert.Equal(0f, CF.GetAxis(ControllerAxis.LX, Player.P02));
            // P02 has no pad.
            Assert.Equal(Vector2.zero, CF.GetJoystick(ControllerStick.LeftStick, Player.P02));
        }

        [Fact]
        public void TriggersPassTheirThresholdAndRemapTheirRange()
        {
            CF.SetDeadzone(DeadzoneType.CircularMap, 0.25f);
            Plug(XBOX);
            Engine.SetAxis("Joy1 Axis 9", 0.55f);
            Engine.SetAxis("Joy1 Axis 10", 0.05f);
            // The trigger figures fit a fixed threshold of 0.1 rather than the stick deadzone:
            // (0.55 − 0.1) / (1 − 0.1) = 0.5, and 0.05 falls below it.
            Assert.Equal(0.5f, CF.GetTrigger(ControllerTrigger.Left, Player.P01), 4);
            Assert.Equal(0f, CF.GetTrigger(ControllerTrigger.Right, Player.P01));
            CF.SetDeadzone(DeadzoneType.AxialClip, 0.25f);
            // AxialClip passes a trigger past the threshold without remapping it.
            Assert.Equal(0.55f, CF.GetTrigger(ControllerTrigger.Left, Player.P01), 4);

            Step();
            // LT at 0.55 counts as pressed, so this step gives its down edge, while RT at 0.05
            // gives none.
            Assert.True(CF.GetButtonDown(ControllerButton.LT, Player.P01));
            Assert.False(CF.GetButtonDown(ControllerButton.RT, Player.P01));
            Engine.SetAxis("Joy1 Axis 9", 0.1f);
            Step();
            // At 0.1 LT no longer counts as pressed, so the next step reports the up edge.
            Assert.True(CF.GetButtonUp(ControllerButton.LT, Player.P01));

            // The Ouya pad leaves its trigger type unset: it reads its -1..1 axis as 0..1, and 0
            // until the trigger first moves.
            CF.SetPlugCheckInterval(0f);
            Engine.SetAxis("Joy1 Axis 3", 0f);
            Plug("OUYA Game Controller");
            // A centred axis would be 0.5 on the 0..1 scale, yet it reads 0 because the trigger
            // hasn't moved since the plug.
            Assert.Equal(0f, CF.GetAxis(ControllerAxis.LT, Player.P01));
            Engine.SetAxis("Joy1 Axis 3", -1f);
            // -1 is the trigger's rest, which reads 0 either way.
            Assert.Equal(0f, CF.GetAxis(ControllerAxis.LT, Player.P01));
            Engine.SetAxis("Joy1 Axis 3", 0f);
            // Once the trigger has moved, (0 + 1) / 2 = 0.5.
            Assert.Equal(0.5f, CF.GetAxis(ControllerAxis.LT, Player.P01));
            Engine.SetAxis("Joy1 Axis 3", 1f);
            Assert.Equal(1f, CF.GetTrigger(ControllerTrigger.Left, Player.P01));
        }

        [Fact]
        public void ButtonsGoDownStayHeldAndComeUpForTheirOwnPlayer()
        {
            // Two Xbox pads are plugged, and a short wait lets their maps be made.
            Start(false, false, "pad " + XBOX + ", " + XBOX, "wait 0.1");

            // The test holds key 370 and expects it to read as P02's A and not P01's, so each
            // pad's buttons reach only their own player.
            Engine.HoldKey((KeyCode)370);
            Engine.Frame();
            Assert.True(CF.GetButtonDown(ControllerButton.A, Player.P02));
            Assert.True(CF.GetButton(ControllerButton.A, Player.P02));
            Assert.False(CF.GetButton(ControllerButton.A, Player.P01));
            Engine.Frame();
            // The second frame with the key still held gives no new down edge.
            Assert.False(CF.GetButtonDown(ControllerButton.A, Player.P02));
            Assert.True(CF.GetButton(ControllerButton.A, Player.P02));
            Engine.ReleaseKey((KeyCode)370);
            Engine.Frame();
            Assert.True(CF.GetButtonUp(ControllerButton.A, Player.P02));
            Assert.False(CF.GetButton(ControllerButton.A, Player.P02));

            Run("button 7");
            Engine.Frame();
            // After the script's button 7, P01's Xbox map reports START going down.
            Assert.True(CF.GetButtonDown(ControllerButton.START, Player.P01));
        }

        [Fact]
        public void DPadFromAxesGivesDownAndUpEdges()
        {
            Start(false, false, "pad " + XBOX, "wait 0.1");

            Engine.SetAxis("Joy1 Axis 7", 1f);
            Engine.Frame();
            // On this map Axis 7 at +1 is D-pad up, and turning it into a button gives a down
            // edge.
            Assert.True(CF.GetButtonDown(ControllerButton.DU, Player.P01));
            Engine.Frame();
            Assert.False(CF.GetButtonDown(ControllerButton.DU, Player.P01));
            Assert.True(CF.GetButton(ControllerButton.DU, Player.P01));
            Engine.SetAxis("Joy1 Axis 7", -1f);
            Engine.Frame();
            Assert.True(CF.GetButtonUp(ControllerButton.DU, Player.P01));
            // Swinging straight to -1 ends up and starts down in the same frame.
            Assert.True(CF.GetButtonDown(ControllerButton.DD, Player.P01));
            // The D-pad read as a stick gives y = -1.
            Assert.Equal(new Vector2(0f, -1f), CF.GetJoystick(ControllerStick.DPad, Player.P01));

            // An unknown pad leaves its D-pad type unset: it reads both its axes and its buttons.
            Run("pad Some Pad", "axis 5 -1", "wait 3.1");
            Assert.Equal(-1f, CF.GetAxis(ControllerAxis.DX, Player.P01));
            // Holding the key the test builds as 350 + 5 gives a D-up edge, so the unknown map
            // reads D-pad buttons as well as its DX axis.
            Engine.HoldKey((KeyCode)(350 + 5));
            Engine.Frame();
            Assert.True(CF.GetButtonDown(ControllerButton.DU, Player.P01));
        }

        [Fact]
        public void ResetInputAxesClearsGhostPressesWhenAMapIsMadeAndOnResetInput()
        {
            Start(false, false, "pad " + XBOX, "axis 1 0.9");
            Engine.HoldKey((KeyCode)350);
            // A key and an axis are already held when the map is made.
            Engine.Frame();
            Assert.False(CF.GetButton(ControllerButton.A, Player.P01));
            // In the first frame after the map is made, the held button reads up and LX reads 0,
            // so input held from before is dropped.
            Assert.Equal(0f, CF.GetAxis(ControllerAxis.LX, Player.P01));
            Engine.Frame();
            Assert.True(CF.GetButton(ControllerButton.A, Player.P01));
            // From the next frame on, the still-held button reads held but never gives a down
            // edge, and LX reads its 0.9.
            Assert.False(CF.GetButtonDown(ControllerButton.A, Player.P01));
            Assert.Equal(0.9f, CF.GetAxis(ControllerAxis.LX, Player.P01), 4);

            Engine.SetAxis("Joy1 Axis 6", 1f);
            Engine.Frame();
            Assert.True(CF.GetButtonDown(ControllerButton.DR, Player.P01));
            Engine.Frame();
            Assert.False(CF.GetButtonDown(ControllerButton.DR, Player.P01));
            CF.ResetInput();
            Engine.Frame();
            // ResetInput clears the held D-pad state, so the still-pushed right reads as a fresh
            // press on the next frame.
            Assert.True(CF.GetButtonDown(ControllerButton.DR, Player.P01));
        }

        [Fact]
        public void ControllerManagerSwitchesModulesAndTellsOfPlugAndUnplug()
        {
            Start(false, false, "wait 0.1");
            GameObject go = Engine.Find("ControllerManager");
            var pad = go.GetComponent<StandaloneInputModule>();
            var touch = go.GetComponent<TouchInputModule>();
            // With no pad, the pad module is off and the touch module is on.
            Assert.False(pad.enabled);
            Assert.True(touch.enabled);

            var events = new List<bool>();
            // Each plug event adds its flag to the list, true for a plug and false for an unplug.
            ControllerManager.RegisterForControllerPlugEvent(events.Add);
            string shown = Run("pad " + XBOX, "axis 1 0.9", "wait 3.1", "show ControllerManager");
            Assert.Equal(new[] { true }, events);
            Assert.True(pad.enabled);
            Assert.False(touch.enabled);
            // The pad module's axis and submit names come from P01's Xbox map.
            Assert.Contains("horizontalAxis = Joy1 Axis 1", shown);
            Assert.Contains("submitButton = Joy1 Button 0", shown);

            // A block holds the axes on fake names while the stick stays pushed; centring it
            // lifts the block.
            ControllerManager.FlagAxisSelectionBlock(true);
            Run("wait 0.5");
            // The stick is still pushed to 0.9, so the block holds the name Joy9 Axis 1.
            Assert.Equal("Joy9 Axis 1", pad.horizontalAxis);
            Run("axis 1 0", "wait 0.04");
            // 0.04 s after centring, the real axis name is back.
            Assert.Equal("Joy1 Axis 1", pad.horizontalAxis);

            // A pad command with no names unplugs, which adds false to the events and swaps the
            // modules back.
            Run("pad", "wait 3.1");
            Assert.Equal(new[] { true, false }, events);
            Assert.False(pad.enabled);
            Assert.True(touch.enabled);
        }
    }
}

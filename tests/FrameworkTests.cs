/*
 * Checks the mode framework. The static WorldPhysicsPattern helpers are checked against
 * hand-worked numbers, and an input reader, character and camera on one object are checked for the
 * order in which they share an InputContainer each step. InputControl's flags for pads, touches,
 * and mouse and keys are checked as well. The three small pattern subclasses write to one static
 * log.
 */
using System.Collections.Generic;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The mode framework's rules and the physics the modes rest on.</summary>
    public class FrameworkTests : GameTest
    {
        /// <summary>
        /// Static so the nested components can write into it, and cleared by the test that reads
        /// it.
        /// </summary>
        private static readonly List<string> log = new List<string>();

        public class JumpReader : InputReaderPattern
        {
            /// <summary>
            /// Logs the jump flag it is handed, then sets it, so the later entries show whether the
            /// container is shared within a step and fresh across steps.
            /// </summary>
            public override void UpdateInput(InputContainer input) { log.Add("input " + input.jump); input.jump = true; }
        }

        public class LoggingCharacter : CharacterControlPattern
        {
            public override void UpdateCharacter(InputContainer input) { log.Add("character " + input.jump); }
        }

        public class LoggingCamera : CameraGameControlPattern
        {
            public override void UpdateCamera(InputContainer input) { log.Add("camera " + input.jump); }
        }

        [Fact]
        public void TheWorldPhysicsHelpersAdvanceVelocitiesByAFrameAndSplitGravityOnSlopes()
        {
            WorldPhysicsPattern.acceleration_gravity = 40;
            // With gravity 40, one 0.02 s frame adds 40 × 0.02 = 0.8.
            Assert.Equal(0.8f, WorldPhysicsPattern.CalcGravityVelocityFramewise(0), 4);
            WorldPhysicsPattern.acceleration_gravity = -24;
            // 1 + (-24 + 10) × 0.02 = 0.72.
            Assert.Equal(0.72f, WorldPhysicsPattern.CalcLiftVelocityFramewise(1, 10), 4);
            // 2 + 5 × 0.02 = 2.1.
            Assert.Equal(2.1f, WorldPhysicsPattern.CalcAccleratedVelocityFramewise(2, 5), 4);
            // (1, 0) + (0, 50) × 0.02 = (1, 1).
            Assert.Equal(new Vector2(1, 1), WorldPhysicsPattern.Calc2DAcceleratedVelocityFramewise(new Vector2(1, 0), new Vector2(0, 50)));
            // (1, -1) reflected at the normal up points along (1, 1), at length 5.
            Assert.Equal(new Vector2(1, 1).normalized * 5, WorldPhysicsPattern.Calc2DReflectionVector(new Vector2(1, -1).normalized, Vector2.up, 5));
            // The figures fit -gravity × sin of the angle: 24 × sin 30° = 12, with the sign
            // following the slope.
            Assert.Equal(12, WorldPhysicsPattern.SplitDriftAccelerationFromGravityOnInclination(30), 4);
            Assert.Equal(-12, WorldPhysicsPattern.SplitDriftAccelerationFromGravityOnInclination(-30), 4);
            // A rise of 2 at 45 degrees gives -2, and at -45 degrees it gives 2.
            Assert.Equal(-2, WorldPhysicsPattern.CalcVerticalToHorizontalDisplacementOnInclination(45, 2), 3);
            Assert.Equal(2, WorldPhysicsPattern.CalcVerticalToHorizontalDisplacementOnInclination(-45, 2), 3);
        }

        [Fact]
        public void EachUnpausedStepDrivesAFreshInputThroughReaderCharacterAndCameraWhileTheCharacterIsEnabled()
        {
            log.Clear();
            var go = new GameObject("Level");
            go.AddComponent<JumpReader>();
            go.AddComponent<LoggingCamera>();
            LoggingCharacter character = go.AddComponent<LoggingCharacter>();
            GameStateManager.pauseGame = true;
            Engine.Frame();
            // While paused, nothing runs.
            Assert.Empty(log);

            GameStateManager.pauseGame = false;
            Engine.Run(0.04f);
            // 0.04 s is two steps. The reader sees false each time, so the input is fresh every
            // step, and the character and camera then see true, in that order.
            Assert.Equal(new[] { "input False", "character True", "camera True", "input False", "character True", "camera True" }, log);
            log.Clear();
            character.enabled = false;
            Engine.Frame();
            // Disabling the character silences the reader and camera too.
            Assert.Empty(log);
        }

        [Fact]
        public void InputControlFollowsThePadsTheTouchesAndTheBuildsMouseAndKeys()
        {
            Start(false, false, "wait 0.1");
            Assert.False(InputControl.hasControllerConnection);
            Assert.False(InputControl.hasTouch);
            // With no pad and no touch, only mouse and keys are flagged.
            Assert.True(InputControl.hasMouseKey);
            Run("touch 100 100", "wait 0.02");
            Assert.True(InputControl.hasTouch);
            Run("lift", "wait 0.04");
            // After lift, the touch flag clears within 0.04 s.
            Assert.False(InputControl.hasTouch);
            Run("pad Controller (XBOX 360 For Windows)", "wait 3.1");
            Assert.True(InputControl.hasControllerConnection);

            Restart();
            Start(false, true, "wait 0.1");
            // Starting again with the second flag set leaves mouse and keys off.
            Assert.False(InputControl.hasMouseKey);
        }
    }
}

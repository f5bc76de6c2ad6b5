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
        private static readonly List<string> log = new List<string>();

        public class Recorder : MonoBehaviour
        {
            public readonly List<string> heard = new List<string>();
            private void OnTriggerEnter2D(Collider2D c) { heard.Add("enter " + c.name); }
            private void OnTriggerStay2D(Collider2D c) { heard.Add("stay " + c.name); }
            private void OnTriggerExit2D(Collider2D c) { heard.Add("exit " + c.name); }
        }

        public class JumpReader : InputReaderPattern
        {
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

        /// <summary>A collider on its own object: placed, turned (degrees) and scaled.</summary>
        private static T Shape<T>(string name, float x, float y, float angle, float scale, int layer) where T : Collider2D
        {
            var go = new GameObject(name);
            go.layer = layer;
            go.transform.position = new Vector3(x, y, 0);
            go.transform.rotation = Quaternion.Euler(0, 0, angle);
            go.transform.localScale = new Vector3(scale, scale, 1);
            return go.AddComponent<T>();
        }

        [Fact]
        public void TheWorldPhysicsHelpersAdvanceVelocitiesByAFrameAndSplitGravityOnSlopes()
        {
            WorldPhysicsPattern.acceleration_gravity = 40;
            Assert.Equal(0.8f, WorldPhysicsPattern.CalcGravityVelocityFramewise(0), 4);
            WorldPhysicsPattern.acceleration_gravity = -24;
            Assert.Equal(0.72f, WorldPhysicsPattern.CalcLiftVelocityFramewise(1, 10), 4);
            Assert.Equal(2.1f, WorldPhysicsPattern.CalcAccleratedVelocityFramewise(2, 5), 4);
            Assert.Equal(new Vector2(1, 1), WorldPhysicsPattern.Calc2DAcceleratedVelocityFramewise(new Vector2(1, 0), new Vector2(0, 50)));
            Assert.Equal(new Vector2(1, 1).normalized * 5, WorldPhysicsPattern.Calc2DReflectionVector(new Vector2(1, -1).normalized, Vector2.up, 5));
            Assert.Equal(12, WorldPhysicsPattern.SplitDriftAccelerationFromGravityOnInclination(30), 3);
            Assert.Equal(-12, WorldPhysicsPattern.SplitDriftAccelerationFromGravityOnInclination(-30), 3);
            Assert.Equal(-2, WorldPhysicsPattern.CalcVerticalToHorizontalDisplacementOnInclination(45, 2), 3);
            Assert.Equal(2, WorldPhysicsPattern.CalcVerticalToHorizontalDisplacementOnInclination(-45, 2), 3);
        }

        [Fact]
        public void RaysHitTheNearestTurnedBoxOrScaledCircleOnTheirLayersAndAColliderTheyStartIn()
        {
            BoxCollider2D diamond = Shape<BoxCollider2D>("Diamond", 5, 0, 45, 2, 20);
            CircleCollider2D circle = Shape<CircleCollider2D>("Circle", 0, 5, 0, 4, 21);
            BoxCollider2D trigger = Shape<BoxCollider2D>("Trigger", 2, 0.5f, 0, 1, 20);
            trigger.isTrigger = true;

            RaycastHit2D hit = Physics2D.Raycast(new Vector2(0, 0.5f), Vector2.right, 10, 1 << 20);
            Assert.Equal(trigger, hit.collider);
            Assert.Equal(1.5f, hit.distance, 4);
            trigger.enabled = false;
            hit = Physics2D.Raycast(new Vector2(0, 0.5f), Vector2.right * 3, 10, 1 << 20);
            Assert.Equal(diamond, hit.collider);
            Assert.Equal(5.5f - Mathf.Sqrt(2), hit.distance, 4);
            Assert.Equal(new Vector2(5.5f - Mathf.Sqrt(2), 0.5f), hit.point);
            Assert.Equal(new Vector2(-1, 1).normalized, hit.normal);
            Assert.False(Physics2D.Raycast(new Vector2(0, 0.5f), Vector2.right, 4, 1 << 20));
            Assert.False(Physics2D.Raycast(new Vector2(0, 0.5f), Vector2.right, 10, 1 << 21));

            hit = Physics2D.Raycast(Vector2.zero, Vector2.up, 10, (1 << 20) | (1 << 21));
            Assert.Equal(circle, hit.collider);
            Assert.Equal(3, hit.distance, 4);
            Assert.Equal(new Vector2(0, -1), hit.normal);

            hit = Physics2D.Raycast(new Vector2(5, 0), Vector2.right, 10, ~0);
            Assert.Equal(diamond, hit.collider);
            Assert.Equal(0, hit.distance);
            Assert.Equal(new Vector2(5, 0), hit.point);
            Assert.Equal(new Vector2(-1, 0), hit.normal);

            Assert.Equal(diamond, Physics2D.OverlapCircle(new Vector2(5, 2), 0.7f, 1 << 20));
            Assert.Null(Physics2D.OverlapCircle(new Vector2(5, 2), 0.5f, 1 << 20));
        }

        [Fact]
        public void ATriggerOverlapEntersStaysAndExitsOnBothObjectsEvenDisabledOnes()
        {
            CircleCollider2D zone = Shape<CircleCollider2D>("Zone", 0, 0, 0, 2, 0);
            zone.isTrigger = true;
            Recorder zoneEar = zone.gameObject.AddComponent<Recorder>();
            BoxCollider2D body = Shape<BoxCollider2D>("Body", 5, 0, 0, 1, 8);
            Recorder bodyEar = body.gameObject.AddComponent<Recorder>();
            bodyEar.enabled = false;
            Shape<BoxCollider2D>("Wall", 5, 0.2f, 0, 1, 20);
            BoxCollider2D diamond = Shape<BoxCollider2D>("Diamond", 10, 0, 45, 2, 0);
            diamond.isTrigger = true;
            Recorder diamondEar = diamond.gameObject.AddComponent<Recorder>();

            Engine.Frame();
            body.transform.position = new Vector3(1.2f, 0, 0);
            Engine.Run(0.04f);
            body.transform.position = new Vector3(11.3f, 1.3f, 0);
            Engine.Frame();
            Assert.Empty(diamondEar.heard);
            body.transform.position = new Vector3(11, 1, 0);
            Engine.Frame();
            body.transform.position = new Vector3(5, 0, 0);
            Engine.Frame();

            Assert.Equal(new[] { "enter Body", "stay Body", "exit Body" }, zoneEar.heard);
            Assert.Equal(new[] { "enter Zone", "stay Zone", "exit Zone", "enter Diamond", "exit Diamond" }, bodyEar.heard);
            Assert.Equal(new[] { "enter Body", "exit Body" }, diamondEar.heard);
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
            Assert.Empty(log);

            GameStateManager.pauseGame = false;
            Engine.Run(0.04f);
            Assert.Equal(new[] { "input False", "character True", "camera True", "input False", "character True", "camera True" }, log);
            log.Clear();
            character.enabled = false;
            Engine.Frame();
            Assert.Empty(log);
        }

        [Fact]
        public void InputControlFollowsThePadsTheTouchesAndTheBuildsMouseAndKeys()
        {
            Start(false, false, "wait 0.1");
            Assert.False(InputControl.hasControllerConnection);
            Assert.False(InputControl.hasTouch);
            Assert.True(InputControl.hasMouseKey);
            Run("touch 100 100", "wait 0.02");
            Assert.True(InputControl.hasTouch);
            Run("lift", "wait 0.04");
            Assert.False(InputControl.hasTouch);
            Run("pad Controller (XBOX 360 For Windows)", "wait 3.1");
            Assert.True(InputControl.hasControllerConnection);

            Start(false, true, "wait 0.1");
            Assert.False(InputControl.hasMouseKey);
        }
    }
}

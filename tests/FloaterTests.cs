/*
 * Plays the Floater example level from a scripted menu start and checks the swimmer's steering,
 * thrust, wall bounce, water current, pickups, camera, scoring and death. It then checks the
 * physics rules and the property file's byte layout. The Swimmer, Angle and Visuals helpers look
 * their objects up by name on every use, because dying replaces the swimmer with a new one. Every
 * figure is reached after fixed stretches of script time.
 */
using System.IO;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren.Floater;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The Floater's jobs, played in the example's level 25 from the main menu, then its rules.</summary>
    public class FloaterTests : GameTest
    {
        private static Transform Swimmer { get { return Engine.Find("Swimmer").transform; } }

        /// <summary>
        /// The z Euler angle, which reads 90 while the swimmer heads along +x.
        /// </summary>
        private static float Angle { get { return Swimmer.rotation.eulerAngles.z; } }

        private static Animator Visuals { get { return Get<Animator>("FloaterVisuals"); } }

        /// <summary>The swimmer's speed along x over the next 0.1 s.</summary>
        private float SpeedX()
        {
            float x = Swimmer.position.x;
            Run("wait 0.1");
            // Measured over a 0.1 s script wait, so each call also moves the game on by 0.1 s.
            return (Swimmer.position.x - x) / 0.1f;
        }

        [Fact]
        public void WithoutATouchItThrustsForwardAndATouchOrTheMouseTurnsItByTheScreenHalf()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("wait 0.5");
            // Untouched, it thrusts along +x at y 0, heading 90 degrees, with the fart particles
            // emitting.
            Assert.True(Swimmer.position.x > 2);
            Assert.Equal(0, Swimmer.position.y, 3);
            Assert.Equal(90, Angle, 3);
            Assert.True(Get<ParticleSystem>("FartParticles").enableEmission && Get<ParticleSystem>("FartParticles").IsAlive(false));

            // The touch at x 300 and the mouse at x 900 fall on opposite halves of the screen and
            // turn the swimmer opposite ways.
            Run("touch 300 360", "wait 0.24");
            AudioSource[] sounds = Swimmer.GetComponents<AudioSource>();
            Assert.True(Visuals.GetBool("Fart"));
            Assert.True(sounds[0].isPlaying && sounds[0].clip.name == "fartloop");
            Assert.True(sounds[1].isPlaying && sounds[1].clip.name.StartsWith("fart"));
            Run("lift", "wait 0.5");
            Assert.False(Visuals.GetBool("Fart"));
            // 3.6 degrees a step, in each step of the touch and the one it ends in (13), counterclockwise.
            Assert.Equal(136.8f, Angle, 0.5f);

            Run("mouse 900 360", "mousedown", "wait 0.24", "mouseup", "wait 0.5");
            // The same 13 steps on the other half turn it back to 90.
            Assert.Equal(90, Angle, 0.5f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ItBouncesOffARockWallMirroringItsDriftAndTurningToTheNewDirection()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("touch 300 360", "wait 0.5", "lift");
            CharacterControl swimmer = Get<CharacterControl>("Swimmer");
            Vector2 before = Vector2.zero;
            // Velocity is recorded every 0.02 s until the bounce sound plays, for at most 200
            // samples, so before holds the last velocity ahead of the hit.
            for (int i = 0; i < 200 && !Playing("BounceSound"); i++)
            {
                before = new Vector2(swimmer.VelocityX, swimmer.VelocityY);
                Run("wait 0.02");
            }
            Assert.True(Playing("BounceSound"));
            Assert.True(Visuals.GetBool("BounceTrigger"));
            // Mirrored at the top wall's normal, at the bounce speed of 10.
            Vector2 after = new Vector2(swimmer.VelocityX, swimmer.VelocityY);
            Vector2 mirrored = new Vector2(before.x, -before.y).normalized * 10;
            Assert.Equal(mirrored.x, after.x, 3);
            Assert.Equal(mirrored.y, after.y, 3);
            float y = Swimmer.position.y;

            Run("wait 0.5");
            Assert.True(Swimmer.position.y < y);
            // Half a second later it is moving down, and its -up axis lies within 2 degrees of the
            // mirrored course, so it has turned to the new direction.
            Assert.InRange(Vector2.Angle(-Swimmer.up, mirrored), 0, 2);
        }

        [Fact]
        public void ACurrentPushesWhileInsideUpToItsCapAndThePushFadesAfterLeaving()
        {
            PlayFirstLevelOfWheel(4, false);
            Until(() => Swimmer.position.x >= 30);
            Assert.True(Playing("CurrentSound"));
            float most = 0;
            // Speed is sampled each 0.1 s while x is under 180, for at most 400 samples, keeping
            // the largest value.
            for (int i = 0; i < 400 && Swimmer.position.x < 180; i++) { most = System.Math.Max(most, SpeedX()); }
            // The swimmer's own 35 and the current's at most 80.
            Assert.InRange(most, 100, 115.01f);
            Run("wait 1");
            // A second after leaving the current, only the swimmer's own 35 remains.
            Assert.Equal(35, SpeedX(), 1);
        }

        [Fact]
        public void AnAirBubbleAndAJellyfishReactToTheSwimmer()
        {
            PlayFirstLevelOfWheel(4, false);
            // The log line names the object hit. The pause-menu replay restarts the level before
            // the touch on the other half.
            Assert.Contains("Collected Air Bubble.", Run("touch 300 360", "wait 0.5", "lift", "wait 0.5"));
            Run("click PauseButton", "wait 0.1", "click ReplayButton");
            Until(() => !GameStateManager.pauseGame);
            Assert.Contains("Hit Jellyfish Bouncer.", Run("touch 900 360", "wait 0.5", "lift", "wait 0.5"));
        }

        [Fact]
        public void TheCameraFollowsTheSwimmer()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("touch 300 360", "wait 0.3", "lift", "wait 1");
            Vector3 camera = Engine.Find("GameCamera").transform.position;
            // The camera takes the swimmer's x and y exactly, at z -100.
            Assert.Equal(new Vector3(Swimmer.position.x, Swimmer.position.y, -100), camera);
            Assert.True(Swimmer.position.y > 1);
        }

        [Fact]
        public void StarsAndTheLevelEndScoreAndCompleteTheLevel()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("wait 8");
            // An 8 s untouched run gathers 30 points and opens Congrats.
            Assert.Equal(30, GameProgressData.CurrentLevelPoints);
            Assert.True(Open("Congrats"));
        }

        [Fact]
        public void TheDeathZoneKillsTheSwimmerAndTheLevelStartsAgain()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("touch 300 360", "wait 1", "lift", "wait 2");
            CharacterControl dead = Get<CharacterControl>("Swimmer");
            // Steered into the death zone, the swimmer is Dead, its Death flag is set and the game
            // pauses.
            Assert.Equal(CharacterControl.AvatarLifeState.Dead, dead.StateLife);
            Assert.True(Visuals.GetBool("Death"));
            Assert.True(GameStateManager.pauseGame);

            Run("wait 2.5");
            Assert.True(dead == null);
            Assert.Equal(CharacterControl.AvatarLifeState.Alive, Get<CharacterControl>("Swimmer").StateLife);
            // 2.5 s later the dead swimmer is destroyed and a new living one stands at the origin.
            Assert.Equal(Vector3.zero, Swimmer.position);
        }

        [Fact]
        public void ThePropertyFileKeepsTheValuesAndAMissingFileKeepsTheInspectorValues()
        {
            Start(true, false, "wait 2", "click Level 25", "wait 0.1");
            PropertyCenter properties = Get<PropertyCenter>("FloaterLevel");
            properties.propertyFileNumber = 7;
            properties.cameraZoomSpeed = 3;
            properties.controlScheme = ControlScheme.Asteroidic;
            Assert.True(properties.SavePropertiesToFile());
            // The file number ends the file name, so 7 gives FloaterPropertyData7.sorg in the
            // persistent data path.
            Assert.True(File.Exists(Path.Combine(dataPath, "FloaterPropertyData7.sorg")));

            properties.cameraZoomSpeed = 4;
            properties.controlScheme = ControlScheme.Osmotic;
            Assert.True(properties.RestorePropertiesFromFile());
            // Restoring overwrites the changed values with the saved ones.
            Assert.Equal(3, properties.cameraZoomSpeed);
            Assert.Equal(ControlScheme.Asteroidic, properties.controlScheme);

            properties.propertyFileNumber = 8;
            properties.cameraZoomSpeed = 5;
            Assert.False(properties.RestorePropertiesFromFile());
            // No file 8 exists, so restoring returns false and leaves the value of 5 in place.
            Assert.Equal(5, properties.cameraZoomSpeed);
        }

        // ----- rules -----

        [Fact]
        public void TheMotionMixesTheDriftWithTheHeading()
        {
            PlayFirstLevelOfWheel(4, false);
            Run("wait 1");
            // At 180 degrees the heading is up, while the drift still runs along x.
            Swimmer.rotation = Quaternion.Euler(0, 0, 180);
            Vector3 from = Swimmer.position;
            Run("wait 0.02");
            CharacterControl swimmer = Get<CharacterControl>("Swimmer");
            Vector2 drift = new Vector2(swimmer.VelocityX, swimmer.VelocityY);
            // The thrust of 20 along the new heading (up) is added to the drift.
            Assert.Equal(20 * 0.02f, drift.y, 4);
            Vector2 moved = (Swimmer.position - from) * 50;
            Assert.Equal(0.8f * drift.x, moved.x, 3);
            // The step moves 0.8 of the drift plus 0.2 of its length along the heading.
            // Multiplying by 50 turns the 0.02 s step into units per second.
            Assert.Equal(0.8f * drift.y + 0.2f * drift.magnitude, moved.y, 3);
        }

        [Fact]
        public void ACurrentPushesAlongItsAngle()
        {
            GameObject go = Engine.Inactive("Current", null);
            go.transform.rotation = Quaternion.Euler(0, 0, 30);
            WaterCurrentControl current = go.AddComponent<WaterCurrentControl>();
            current.accelerationWaterCurrent = 2;
            go.SetActive(true);
            Engine.Frame();
            Assert.Equal(Mathf.Sqrt(3), current.AccelX, 4);
            // A 30-degree angle with acceleration 2 gives (2 cos 30°, 2 sin 30°) = (√3, 1).
            Assert.Equal(1, current.AccelY, 4);
        }

        [Fact]
        public void ThePropertyFileHoldsTheFieldsInTheirOrder()
        {
            Start(true, false, "wait 2", "click Level 25", "wait 0.1");
            PropertyCenter p = Get<PropertyCenter>("FloaterLevel");
            // Each float is set to its position in the file, so the reader below can check the
            // order.
            p.globalForceScale = 1; p.inputAccelerationThrustPulse = 2; p.accellerationThrustFalloff = 3; p.inputAccelerationThrustHold = 4;
            p.accelerationThrustMax = 5; p.velocityThrustMax = 6; p.automaticCharacterRotationSpeed = 7;
            p.decelerationWaterFriction = 8; p.velocityThresholdFrictionWater = 9; p.wallBounceForcePercent = 10;
            p.cameraIsRotating = true; p.cameraRotationSpeed = 11; p.cameraIsChasing = false; p.cameraChaseSpeed = 12;
            p.cameraIsZooming = true; p.cameraZoomSpeed = 13; p.cameraDistanceMin = 14; p.cameraDistanceMax = 15; p.cameraCharacterVelocityRelation = 16;
            p.propulsionInputType = PropulsionInputType.Hold; p.controlScheme = ControlScheme.Osmotic;
            Assert.True(p.SavePropertiesToFile());

            // The default file number of 0 names this file.
            using (var r = new BinaryReader(File.OpenRead(Path.Combine(dataPath, "FloaterPropertyData0.sorg"))))
            {
                for (int f = 1; f <= 10; f++) { Assert.Equal(f, r.ReadSingle()); }
                // Each camera bool comes right before its speed.
                Assert.True(r.ReadBoolean()); Assert.Equal(11, r.ReadSingle());
                Assert.False(r.ReadBoolean()); Assert.Equal(12, r.ReadSingle());
                Assert.True(r.ReadBoolean());
                for (int f = 13; f <= 16; f++) { Assert.Equal(f, r.ReadSingle()); }
                // The two enums follow as Int32 values: Hold is 1 and Osmotic is 0.
                Assert.Equal(1, r.ReadInt32());
                Assert.Equal(0, r.ReadInt32());
                // Nothing follows the last field.
                Assert.Equal(r.BaseStream.Length, r.BaseStream.Position);
            }
        }
    }
}

/*
 * Plays the Hopter level of the example, the first level of wheel 3, and checks the flower's
 * physics. The checks cover lift pulses from keys, touch, pad or the Android mouse against
 * gravity, bounces off floor, ceiling and walls, sliding on slopes, wind currents, leaves, the
 * following camera, stars, death and the level end. Most tests teleport the flower with Place and
 * then step time with wait commands or single 0.02 s Engine.Frame calls, so the asserted
 * velocities are sums over steps. The last two tests save a PropertyCenter to its numbered binary
 * file and read it back, once field by field and once byte by byte.
 */
using System.IO;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Hopter;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;
using V = LanbeTra.Lanvaren.Hopter.CharacterControl.AvatarVState;
using H = LanbeTra.Lanvaren.Hopter.CharacterControl.AvatarHState;

namespace Tests
{
    /// <summary>The Hopter's level (wheel 3) in the example, reached from the main menu.</summary>
    public class HopterTests : GameTest
    {
        private static CharacterControl Flower
        {
            // The object is looked up by name on every access, so this is null while no object
            // named Flower exists.
            get { return Get<CharacterControl>("Flower"); }
        }

        /// <summary>The flower put at a place in the air, then the steps.</summary>
        private void Place(float x, float y, float seconds)
        {
            // Setting the transform directly moves the flower with no travel in between; the wait
            // then lets the physics react at the new spot.
            Flower.transform.position = new Vector3(x, y, 0);
            Run("wait " + seconds);
        }

        [Fact]
        public void ArrowKeysThrustTheFlowerSidewaysWithLiftAndWithoutInputItFallsBack()
        {
            PlayFirstLevelOfWheel(3, false);
            // The level starts with the flower resting on the floor, at a height between 2.4 and
            // 2.8 as the later landing check shows.
            Assert.Equal(V.Landed, Flower.StateV);
            Run("key RightArrow", "wait 0.1");
            Assert.True(Flower.VelocityX > 0);
            Assert.True(Flower.VelocityY > 0);
            // One key press held for 0.1 s already lifts the flower above its landed height.
            Assert.True(Flower.transform.position.y > 2.8f);
            Run("wait 0.8");
            // By 0.9 s the lift has died away and gravity has turned the rise into a fall.
            Assert.Equal(V.Fall, Flower.StateV);
            Assert.True(Flower.VelocityY < 0);
            Run("wait 2");
            Assert.Equal(V.Landed, Flower.StateV);
            Assert.InRange(Flower.transform.position.y, 2.4f, 2.8f);

            Run("key LeftArrow", "wait 0.1");
            Assert.True(Flower.VelocityX < 0);
            Assert.True(Flower.VelocityY > 0);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LiftAndGravityGoIntoTheVerticalVelocityEachStep()
        {
            PlayFirstLevelOfWheel(3, false);
            // One key frame: lift pulse 10 x 6 with gravity -4 x 6 for one 0.02 s step.
            Engine.PressKey(KeyCode.RightArrow);
            Engine.Frame();
            // 0.72 is (60 lift - 24 gravity) x 0.02; the x velocity 0.24 is one step at 12 per
            // second.
            Assert.Equal(V.StartOff, Flower.StateV);
            Assert.Equal(0.72f, Flower.VelocityY, 4);
            Assert.Equal(0.24f, Flower.VelocityX, 4);
            // No input: the lift falls off by 16 x 6 a second, gravity stays.
            Engine.Frame();
            // The lift decays by 96 a second, to 60 - 1.92 = 58.08, and (58.08 - 24) x 0.02 =
            // 0.6816 is added to 0.72, giving 1.4016.
            Assert.Equal(1.4016f, Flower.VelocityY, 4);
            Run("wait 1");
            float v = Flower.VelocityY;
            Engine.Frame();
            // A second later the lift is gone, so each step subtracts only gravity: 24 x 0.02 =
            // 0.48.
            Assert.Equal(v - 0.48f, Flower.VelocityY, 4);
            // A falling flower's lift is scaled by the reverse factor (1): the same pulse.
            Engine.PressKey(KeyCode.RightArrow);
            Engine.Frame();
            // v was read one frame before this pressed frame, so the expected value holds that
            // gravity step of -0.48 and then the net pulse of 0.72.
            Assert.Equal(v - 0.48f + 0.72f, Flower.VelocityY, 4);
        }

        [Fact]
        public void TheReaderTakesAPadBeforeATouchBeforeTheKeysAndKeysOnlyAsTheyGoDown()
        {
            PlayFirstLevelOfWheel(3, false);
            var reader = (InputReader)InputReaderPattern.Instance;
            System.Func<InputContainer> read = () => { var c = new InputContainer(); reader.UpdateInput(c); return c; };

            // Although the key is held for two frames, it reads as right only on the frame it goes
            // down.
            Engine.HoldKey(KeyCode.RightArrow);
            Engine.Frame();
            Assert.True(read().right);
            Engine.Frame();
            Assert.False(read().right);
            Engine.ReleaseKey(KeyCode.RightArrow);
            Engine.PressKey(KeyCode.LeftArrow);
            Engine.Frame();
            Assert.True(read().left);

            // A touch takes the keys' place, and counts in the prototype only.
            Engine.TouchDown(new Vector2(1000, 300));
            Engine.PressKey(KeyCode.RightArrow);
            Engine.Frame();
            // x 1000 lies right of the middle at 640, but without prototype the touch only blocks
            // the key.
            Assert.False(read().right);
            reader.prototype = true;
            Assert.True(read().right);

            // A pad's shoulder buttons and triggers steer while held.
            Run("pad Controller (XBOX 360 For Windows)", "wait 3.1");
            // With the pad connected and 3.1 s passed, the earlier touch and key no longer read as
            // right.
            Assert.False(read().right);
            Engine.HoldKey((KeyCode)355);
            Engine.Frame();
            Assert.True(read().right);
            Engine.Frame();
            // Unlike a key, this pad button reads as right on every frame it is held.
            Assert.True(read().right);
            Engine.ReleaseKey((KeyCode)355);
            Engine.SetAxis("Joy1 Axis 9", 0.9f);
            Engine.Frame();
            InputContainer input = read();
            // An axis value of 0.9 gives left alone, with right staying false.
            Assert.True(input.left && !input.right);
        }

        [Fact]
        public void OnAndroidTheMouseHeldOnEachHalfThrustsTheFlower()
        {
            // The Android start is given an empty main .obb file in the data folder's obb folder
            // first.
            Directory.CreateDirectory(Path.Combine(dataPath, "obb"));
            File.WriteAllText(Path.Combine(dataPath, "obb", "main.1.lanvaren.obb"), "");
            PlayFirstLevelOfWheel(3, true);
            // Held at x 1000, right of the middle, the mouse thrusts right; moved to x 200 on the
            // left half, it thrusts left.
            Run("mouse 1000 300", "mousedown", "wait 0.5");
            Assert.True(Flower.VelocityX > 0);
            Assert.True(Flower.VelocityY > 0);
            Run("mouse 200 300", "wait 0.5", "mouseup");
            Assert.True(Flower.VelocityX < 0);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheFlowerBouncesOffFloorCeilingAndWallsWithSoundAndAnimation()
        {
            PlayFirstLevelOfWheel(3, false);
            Animator animator = Get<Animator>("FlowerVisuals");
            Assert.False(Playing("BounceSound"));

            // Dropped from 12, the flower hits the floor within the second and is rising again,
            // with the bounce flag set and the sound playing.
            Place(0, 12, 1);
            Assert.Equal(V.Rise, Flower.StateV);
            Assert.True(animator.GetBool("bounceUp"));
            Assert.True(Playing("BounceSound"));

            Place(0, 22.5f, 0.04f);
            Assert.Equal(V.BounceDown, Flower.StateV);
            // Placed at the ceiling, the flower leaves it at exactly -18 with the bounceDown flag
            // set.
            Assert.Equal(-18, Flower.VelocityY);
            Assert.True(animator.GetBool("bounceDown"));

            // Each wall check first places the flower at (5, 19) for 0.1 s and then at the wall;
            // the bounce sets a sideways speed of 12 away from the wall.
            Place(5, 19, 0.1f);
            Place(21.5f, 10, 0.04f);
            Assert.Equal(H.BounceLeft, Flower.StateH);
            Assert.Equal(-12, Flower.VelocityX);
            Assert.True(animator.GetBool("bounceLeft"));

            Place(5, 19, 0.1f);
            Place(-1.5f, 10, 0.04f);
            Assert.Equal(H.BounceRight, Flower.StateH);
            Assert.Equal(12, Flower.VelocityX);
            Assert.True(animator.GetBool("bounceRight"));
        }

        [Fact]
        public void OnASteepSlopeTheFlowerSlidesDownByTheGravityDriftCapped()
        {
            PlayFirstLevelOfWheel(3, false);
            // At (40, 8.8) the flower lands on a 30 degree slope that falls to the right and
            // starts sliding right.
            Place(40, 8.8f, 0.6f);
            Assert.Equal(V.Landed, Flower.StateV);
            Assert.Equal(H.SlideRight, Flower.StateH);
            // The drift of gravity (24) on 30 degrees is 12, capped at the slide's maximum 0.4 x 6.
            float v = Flower.VelocityX;
            Vector3 from = Flower.transform.position;
            Engine.Frame();
            // On each step the slide speed grows by 2.4 x 0.02 = 0.048.
            Assert.Equal(v + 2.4f * 0.02f, Flower.VelocityX, 4);
            Vector3 moved = Flower.transform.position - from;
            // The step moves along the slope, so dy/dx is -tan 30, about -0.577.
            Assert.Equal(-(float)System.Math.Tan(System.Math.PI / 6), moved.y / moved.x, 3);

            // Off its low end onto the Floor it meets: leaving the slope keeps the floor's contact.
            Run("wait 3");
            Assert.Equal(V.Landed, Flower.StateV);
            // The flower ends in the same landed height band as on the floor at the start.
            Assert.InRange(Flower.transform.position.y, 2.6f, 2.8f);
        }

        [Fact]
        public void AWindCurrentPushesByItsAngleAndStrengthAndRaisesTheSpeedCapInside()
        {
            PlayFirstLevelOfWheel(3, false);
            WindCurrentControl wind = Get<WindCurrentControl>("Wind");
            Assert.Equal(0, wind.AccelX, 3);
            // The level's Wind pushes straight up at 60, with no sideways part.
            Assert.Equal(60, wind.AccelY, 3);

            // Inside the current the wind sound plays.
            Place(14, 6, 0.1f);
            Assert.True(Playing("WindSound"));
            Run("wait 0.5");
            Assert.True(Flower.VelocityY > 12);
            // The upward speed passes 12 but stays at or below 30, the raised cap inside the
            // current.
            Assert.True(Flower.VelocityY <= 30);

            // The gust is built inactive so its strength and rotation are set before it runs; its
            // pushes are read one frame after activation.
            GameObject gust = Engine.Inactive("Gust", null);
            gust.transform.rotation = Quaternion.Euler(0, 0, 30);
            WindCurrentControl angled = gust.AddComponent<WindCurrentControl>();
            angled.accelerationWind = 2;
            gust.SetActive(true);
            Engine.Frame();
            // Strength 2 gives 12 in all, split by the 30 degree turn into 12 x cos 30 ≈ 10.39
            // along x and 12 x sin 30 = 6 along y.
            Assert.Equal(12 * Mathf.Cos(30 * Mathf.Deg2Rad), angled.AccelX, 3);
            Assert.Equal(6, angled.AccelY, 3);
        }

        [Fact]
        public void ALeafSpinsUntilTheFlowerTouchesItThenDisappears()
        {
            PlayFirstLevelOfWheel(3, false);
            FlowerLeafControl leaf = Get<FlowerLeafControl>("Leaf");
            Quaternion before = leaf.leafRotate_trans.rotation;
            Run("wait 0.1");
            // Before the flower reaches it, the leaf's rotating transform changes from frame to
            // frame.
            Assert.NotEqual(before, leaf.leafRotate_trans.rotation);

            Place(6, 9, 0.1f);
            // Touching the leaf turns off its script, its renderer and its collider, and its
            // rotation then stays still.
            Assert.False(leaf.enabled);
            Assert.False(leaf.leafRenderer.enabled);
            Assert.False(leaf.collider2D.enabled);
            before = leaf.leafRotate_trans.rotation;
            Run("wait 0.1");
            Assert.Equal(before, leaf.leafRotate_trans.rotation);
        }

        [Fact]
        public void TheCameraFollowsTheFlowerAndZoomsOutWithItsVerticalSpeed()
        {
            PlayFirstLevelOfWheel(3, false);
            Transform cam = Get<Transform>("GameCamera");
            // The camera starts 85 units back.
            Assert.Equal(-85, cam.position.z);
            Place(-1, 20, 0.7f);
            // After 0.7 s of falling from 20, the flower moves down faster than 8.5, and the
            // camera has drawn further back, stays above 2.6 and has followed left of 0.
            Assert.True(Flower.VelocityY < -8.5f);
            Assert.True(cam.position.z < -85);
            Assert.True(cam.position.y > 2.6f);
            Assert.True(cam.position.x < 0);
        }

        [Fact]
        public void DeathStarsAndTheLevelEndWorkAsInTheOtherModes()
        {
            PlayFirstLevelOfWheel(3, false);
            Place(8, 2.6f, 0.1f);
            // The star at (8, 2.6) gives 10 points.
            Assert.Equal(10, GameProgressManager.Points);

            Place(-20, -8, 0.1f);
            Assert.Equal(CharacterControl.AvatarLifeState.Dead, Flower.StateLife);
            Assert.True(GameStateManager.pauseGame);
            Run("wait 2.5");
            // After 2.5 s of pause the flower is back at the spawn point (0, 2.6, 0), and 1.5 s
            // later play resumes.
            Assert.Equal(new Vector3(0, 2.6f, 0), Flower.transform.position);
            Run("wait 1.5");
            Assert.False(GameStateManager.pauseGame);

            Place(57, 3, 1.5f);
            // Reaching (57, 3) opens the Congrats slide with an end bonus of 15.
            Assert.Equal(15, GameProgressManager.EndBonus);
            Assert.True(Open("Congrats"));
        }

        [Fact]
        public void ThePropertyFileKeepsEveryValueAndAMissingFileKeepsTheInspectorValues()
        {
            Start(false, false, "wait 0.1");
            PropertyCenter props = new GameObject("Props").AddComponent<PropertyCenter>();
            props.propertyFileNumber = 3;
            // No file numbered 3 exists yet, so the restore returns false and keeps the inspector
            // value 6.
            Assert.False(props.RestorePropertiesFromFile());
            Assert.Equal(6, props.globalForceScale);

            var fields = typeof(PropertyCenter).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            for (int i = 0; i < fields.Length; i++)
            {
                // Each bool field becomes true and every other field gets its index plus 0.5
                // (field 0 gets 0.5, field 3 gets 3.5), so the saved values are told apart by
                // position; setting a boxed float requires those other fields to be floats.
                fields[i].SetValue(props, fields[i].FieldType == typeof(bool) ? (object)true : (object)(i + 0.5f));
            }
            Assert.True(props.SavePropertiesToFile());
            // The file name ends in the property file number, here 3.
            Assert.True(File.Exists(Path.Combine(dataPath, "HopterPropertyData3.sorg")));
            PropertyCenter other = new GameObject("Other").AddComponent<PropertyCenter>();
            other.propertyFileNumber = 3;
            Assert.True(other.RestorePropertiesFromFile());
            foreach (var f in fields)
            {
                // The respawn time is not in the file.
                Assert.Equal(f.Name == "timeBeforeRespawn" ? 1.5f : f.GetValue(props), f.GetValue(other));
            }
        }

        [Fact]
        public void ThePropertyFileHoldsItsFloatsInOrderWithTheFlagAfterTheWallBounce()
        {
            Start(false, false, "wait 0.1");
            PropertyCenter props = new GameObject("Props").AddComponent<PropertyCenter>();
            Assert.True(props.SavePropertiesToFile());
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(dataPath, "HopterPropertyData0.sorg"))))
            {
                // The file holds 31 four-byte floats and one one-byte bool, 125 bytes in all.
                Assert.Equal(31 * 4 + 1, reader.BaseStream.Length);
                // The first two floats are 6 and -4, the same force scale and gravity factor as in
                // the lift steps above.
                Assert.Equal(6f, reader.ReadSingle());
                Assert.Equal(-4f, reader.ReadSingle());
                reader.BaseStream.Position = 12 * 4;
                Assert.Equal(-3f, reader.ReadSingle());
                reader.BaseStream.Position = 17 * 4;
                Assert.Equal(1f, reader.ReadSingle());
                reader.BaseStream.Position = 21 * 4;
                Assert.Equal(-10f, reader.ReadSingle());
                // The flag follows float 21 at offset 88, so each later float is one byte off the
                // 4-byte grid; this 5 starts at offset 89.
                Assert.False(reader.ReadBoolean());
                Assert.Equal(5f, reader.ReadSingle());
                reader.BaseStream.Position = reader.BaseStream.Length - 4;
                // The last float starts at offset 121, four bytes before the end.
                Assert.Equal(0.24f, reader.ReadSingle());
            }
        }
    }
}

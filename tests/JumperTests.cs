/*
 * Plays the Jumper level of the example, level 9, the first level of wheel 2, and checks the
 * ball's slingshot movement. The checks cover aiming with the arrow, the jump after a short delay,
 * bounces, landings on honey, contact prediction, cannons that catch, carry and fire the ball,
 * death and respawn, and the stars and level end. The helpers build on each other:
 * PlayJumperAtRest waits for the dropped ball to stand, and Sling and the touch drags start at the
 * screen middle (640, 360). RideIntoTheRotatingCannon extends JumpIntoTheMovingCannon. Ball reads
 * the CharacterControlPattern instance on each access, so after a respawn it returns the new ball.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Jumper;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The Jumper's level (level 9 of the example, wheel 2) played from the main menu.</summary>
    public class JumperTests : GameTest
    {
        /// <summary>The level played until the dropped ball has come to rest on the ground.</summary>
        private void PlayJumperAtRest()
        {
            // The first level of wheel 2 is 2 x 8 - 7 = 9.
            PlayFirstLevelOfWheel(2, false);
            Until(() => Ball.State == CharacterControl.AvatarState.Stand);
        }

        private static CharacterControl Ball
        {
            get { return (CharacterControl)CharacterControlPattern.Instance; }
        }

        private static Vector3 Position
        {
            get { return Ball.transform.position; }
        }

        private static bool Animation(string parameter)
        {
            return Get<Animator>("JumperSprite").GetBool(parameter);
        }

        /// <summary>Press at the screen's middle (where the resting ball is seen), drag to the point, release.</summary>
        private void Sling(int x, int y)
        {
            // The ball jumps away from the drag point, so a drag to the left sends it right.
            Run("mouse 640 360", "mousedown", "wait 0.1", "mouse " + x + " " + y, "wait 0.2", "mouseup");
        }

        /// <summary>The ball's jump into the MovingCannon, up to the catch.</summary>
        private void JumpIntoTheMovingCannon()
        {
            // The drag goes 97 px left and 97 down from the middle, so the jump goes up and to the
            // right, into the MovingCannon.
            Run("touch 640 360", "wait 0.1", "move 543 263", "wait 0.2", "lift");
            Until(() => Ball.InsideCannon);
        }

        /// <summary>Into the MovingCannon, carried to NodeB, fired from there into the RotatingCannon.</summary>
        private void RideIntoTheRotatingCannon()
        {
            JumpIntoTheMovingCannon();
            // Exact equality holds once the cannon has carried the ball onto the node.
            Until(() => Position == Get<Transform>("NodeB").position);
            // A press and release fires the ball out of the cannon.
            Run("mousedown", "wait 0.02", "mouseup");
            Until(() => Position == Get<Transform>("RotatingCannon").position);
        }

        [Fact]
        public void AimingShowsTheArrowAndReleasingJumpsTheOtherWayAfterTheSlingshotDelay()
        {
            PlayJumperAtRest();
            Vector3 rest = Position;
            Run("mouse 640 360", "mousedown", "wait 0.1", "mouse 540 310", "wait 0.2");
            Vector3[] arrow = Get<MeshFilter>("arrow").mesh.vertices;
            Vector3 pull = arrow[1] - arrow[0];
            // The drag went 100 px left and 50 down, so the pull points the other way with x twice
            // y.
            Assert.Equal(2, pull.x / pull.y, 1);
            Assert.InRange(pull.magnitude, 15, 20);
            Assert.True(Animation("touchInput"));
            Assert.True(Playing("Jumper"));

            // The state turns to Jump at once, but the position moves only 3 to 4 frames later;
            // that gap is the slingshot delay.
            Run("mouseup", "wait 0.02");
            Assert.Equal(CharacterControl.AvatarState.Jump, Ball.State);
            int release = Engine.FrameCount;
            Until(() => Position != rest);
            Assert.InRange(Engine.FrameCount - release, 3, 4);
            // The jump takes the direction of the pull.
            Assert.Equal(pull.normalized, (Vector3)Ball.CharacterTranslation.normalized);
            Assert.True(Position.x > rest.x && Position.y > rest.y);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBallBouncesOffAWallRestsOnTheGroundAndSticksOnHoney()
        {
            PlayJumperAtRest();
            // The resting height band, checked again after another second.
            Assert.InRange(Position.y, 2.7f, 3.3f);
            Run("wait 1");
            Assert.Equal(CharacterControl.AvatarState.Stand, Ball.State);
            Assert.InRange(Position.y, 2.7f, 3.3f);

            // A hop onto the honey: as fast as one that bounces on the ground, it sticks at once.
            Run("touch 640 360", "wait 0.1", "move 740 290", "wait 0.2", "lift");
            Until(() => Ball.State == CharacterControl.AvatarState.Fall);
            Vector2 landing = Vector2.zero;
            // landing keeps the last translation seen while falling, which is the speed at
            // contact.
            Until(() => { if (Ball.State == CharacterControl.AvatarState.Fall) { landing = Ball.CharacterTranslation; } return Ball.State == CharacterControl.AvatarState.Stand; });
            // The landing is faster than 6, a speed that bounces on plain ground, yet the honey
            // keeps the ball standing.
            Assert.True(landing.magnitude > 6);
            Assert.InRange(Position.x, -30, -20);
            Assert.InRange(Position.y, 6.3f, 7.3f);
            Assert.True(Get<CharacterSoundInterface>("Jumper").landHoney.isPlaying);

            // A long jump to the left wall comes back off it.
            Run("touch 640 360", "wait 0.1", "move 900 300", "wait 0.2", "lift");
            // The x speed turns negative on the way left and positive again after the wall.
            Until(() => Ball.CharacterTranslation.x < 0);
            Until(() => Ball.CharacterTranslation.x > 0);
            Assert.InRange(Position.x, -42.5f, -40);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ThePredictionRunsAheadOfTheBallAndSetsTheAboutToHitAnimationBeforeAContact()
        {
            // The drop: the trigger comes in the last frames before the ground is reached.
            PlayFirstLevelOfWheel(2, false);
            // The trigger is set while the ball still falls, 1 to 15 frames before it leaves Fall.
            Until(() => Animation("aboutToHitSomethingTrigger"));
            Assert.Equal(CharacterControl.AvatarState.Fall, Ball.State);
            int frame = Engine.FrameCount;
            Until(() => Ball.State != CharacterControl.AvatarState.Fall);
            Assert.InRange(Engine.FrameCount - frame, 1, 15);

            // Aiming: the nodes of the predicted curve lie on the way the ball then flies.
            Until(() => Ball.State == CharacterControl.AvatarState.Stand);
            Run("mouse 640 360", "mousedown", "wait 0.1", "mouse 740 290", "wait 0.2");
            // The active prediction nodes are collected while aiming, before the release.
            List<Vector3> nodes = Engine.Objects.Where(o => o.name.StartsWith("predictionNode") && o.activeSelf).Select(o => o.transform.position).ToList();
            Assert.True(nodes.Count > 5);
            Run("mouseup", "wait 0.02");
            var path = new List<Vector3>();
            Until(() => { path.Add(Position); return Ball.State == CharacterControl.AvatarState.Stand; });
            // Each node except the last has a point of the flown path within 0.4 of it.
            foreach (Vector3 node in nodes.Take(nodes.Count - 1))
            {
                Assert.Contains(path, p => (p - node).magnitude < 0.4f);
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACannonCatchesTheBallMovesOrTurnsWithItShowsItsViewAndTheReleaseFiresItAlongTheBarrel()
        {
            PlayJumperAtRest();
            // The RotatingCannon's sound already holds its cannonmove clip before any catch.
            Assert.Equal("cannonmove", Get<AudioSource>("RotatingCannonSound").clip?.name);
            Vector3 camera = Get<Transform>("GameCamera").position;
            float turn = Get<Transform>("RotatingCannon").rotation.eulerAngles.z;
            JumpIntoTheMovingCannon();
            Cannon moving = Get<Cannon>("MovingCannon");
            // Once caught, the ball takes the cannon's camPos and its sprite object is gone until
            // the shot.
            Assert.Equal(CharacterControl.AvatarState.InsideCannon, Ball.State);
            Assert.Equal(moving.camPos, Ball.CannonCamPos);
            Assert.Null(Engine.Find("JumperSprite"));
            Run("wait 1");
            // A second later the ball still sits within 0.1 of the moving cannon, right of 16 and
            // above 10, with the camera following right and the RotatingCannon turned.
            Assert.True((moving.transform.position - Position).magnitude < 0.1f);
            Assert.True(Position.x > 16 && Position.y > 10);
            Assert.True(Get<Transform>("GameCamera").position.x > camera.x);
            Assert.NotEqual(turn, Get<Transform>("RotatingCannon").rotation.eulerAngles.z);

            Until(() => Position == Get<Transform>("NodeB").position);
            Run("mousedown", "wait 0.02", "mouseup", "wait 0.04");
            Assert.Equal(CharacterControl.AvatarState.Jump, Ball.State);
            // Fired from NodeB at 45 degrees with speed 40: 40 x cos 45 ≈ 28.284 on both axes.
            Assert.True((new Vector2(28.284f, 28.284f) - Ball.CharacterTranslation).magnitude < 0.01f);
            Assert.NotNull(Engine.Find("JumperSprite"));
            Until(() => !Ball.InsideCannon);
            Assert.True(Get<AudioSource>("MovingCannonSound").isPlaying);
            Assert.NotNull(Engine.Find("MovingCannonSmoke"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACannonThatCatchesTheBallWithinItsJumpKeepsIt()
        {
            PlayJumperAtRest();
            // The drag goes 100 px left and 20 down, giving a jump to the right that ends standing
            // past x 10, below the MovingCannon.
            Sling(540, 340);
            Until(() => Ball.State == CharacterControl.AvatarState.Stand && Position.x > 10);
            // From below the MovingCannon a jump straight up reaches it within the jump's time.
            Sling(640, 300);
            Until(() => Ball.InsideCannon);
            // Half a second later, past the jump's time, the ball is still inside.
            Run("wait 0.5");
            Assert.Equal(CharacterControl.AvatarState.InsideCannon, Ball.State);
        }

        [Fact]
        public void DeathOnLayer13SendsTheBallBackToTheSpawnPointAndReloadsTheLevel()
        {
            PlayJumperAtRest();
            // The drag goes 300 px left, a long jump to the right onto the deadly ground.
            Sling(340, 340);
            Until(() => Ball.State == CharacterControl.AvatarState.Dead);
            Assert.True(Animation("dead"));
            Assert.True(GameStateManager.pauseGame);
            // The death instantiates a DeathEffect clone.
            Assert.NotNull(Engine.Find("DeathEffect(Clone)"));
            // The dead ball's transform is kept so its final place can be checked after the new
            // ball appears.
            CharacterControl dead = Ball;
            Transform deadTransform = dead.transform;
            Until(() => Get<MenuSlideHud>("Hud").IsDead);
            Until(() => Ball != dead);
            // The old ball ends at RespawnFlag1, level 9 is loaded again and the new ball starts
            // at (0, 8, 0).
            Assert.Equal(Get<Transform>("RespawnFlag1").position, deadTransform.position);
            Assert.Equal(9, Application.loadedLevel);
            Assert.Equal(new Vector3(0, 8, 0), Position);
            Until(() => !GameStateManager.pauseGame);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADeathWithinAJumpStopsTheBallWhereItDiesAndItStaysDead()
        {
            PlayJumperAtRest();
            Sling(380, 380);
            // The first jump brings the ball to rest beyond x 30, and the second ends in a death
            // in mid-air.
            Until(() => Ball.State == CharacterControl.AvatarState.Stand && Position.x > 30);
            Sling(560, 370);
            Until(() => GameStateManager.pauseGame);
            // This is the position when the pause starts, and it must not change while the ball is
            // dead.
            Vector3 death = Position;
            Run("wait 1");
            Assert.Equal(CharacterControl.AvatarState.Dead, Ball.State);
            Assert.Equal(death, Position);
        }

        [Fact]
        public void StarsAreCollectedOnTheWayAndTheLevelEndCompletesTheLevel()
        {
            PlayJumperAtRest();
            RideIntoTheRotatingCannon();
            Assert.Equal(30, GameProgressManager.Points);
            // The RotatingCannon swings back through 340 degrees towards the LevelEnd.
            Until(() => Mathf.Abs(Get<Transform>("RotatingCannon").rotation.eulerAngles.z - 341) < 1);
            // Fired near 341 degrees, the shot reaches the LevelEnd.
            Run("mousedown", "wait 0.02", "mouseup");
            Until(() => Open("Congrats"));
            // The way to the LevelEnd adds 20 points, and the Congrats slide shows three stars.
            Assert.Equal(50, GameProgressManager.Points);
            Assert.Equal(3, Get<MenuSlideCongrats>("Congrats").StarCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheSwipeIsClampedBetweenTheLeastAndTheGreatestJumpSpeed()
        {
            PlayJumperAtRest();
            Run("mouse 640 360", "mousedown", "wait 0.1", "mouse 0 0", "wait 0.2");
            Vector3[] arrow = Get<MeshFilter>("arrow").mesh.vertices;
            // A drag to the corner is longer than allowed, so the arrow is cut to 40.
            Assert.Equal(40, (arrow[1] - arrow[0]).magnitude, 3);
            Run("mouse 641 360", "wait 0.2");
            arrow = Get<MeshFilter>("arrow").mesh.vertices;
            // A 1 px drag is raised to the least length, 1.
            Assert.Equal(1, (arrow[1] - arrow[0]).magnitude, 3);
        }

        [Fact]
        public void WithoutTheArrowAndWithTheBallAsTheAimsStartAFlickJumpsTheWholeDrag()
        {
            Start(false, false, "wait 2");
            // The level is loaded directly so its PropertyCenter can be changed before the
            // tutorial closes.
            LevelManager.LoadLevel(9);
            Until(() => Engine.Find("JumperLevel") != null);
            PropertyCenter properties = Get<PropertyCenter>("JumperLevel");
            properties.showArrow = false;
            properties.useAvatarAsStart = true;
            Until(() => Open("Tutorial"));
            Run("click TutorialClose");
            Until(() => Ball.State == CharacterControl.AvatarState.Stand);
            // Pressed on the ball, let go 100 px left and 50 down the next frame, with no frame of moving.
            Run("mouse 640 360", "mousedown", "wait 0.02", "mouse 540 310", "mouseup", "wait 0.1");
            // The drag of about 112 px, the square root of 100² + 50², gives a jump of 14 to 15.
            Assert.InRange(Ball.CharacterTranslation.magnitude, 14, 15);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ALandingFasterThanTheJumpThresholdBouncesAtTheBounceMultiplierAndASlowerOneStands()
        {
            PlayFirstLevelOfWheel(2, false);
            Vector2 landing = Vector2.zero;
            // This runs until the vertical speed turns upward, which is the first bounce after the
            // drop.
            Until(() => { if (Ball.State == CharacterControl.AvatarState.Fall) { landing = Ball.CharacterTranslation; } return Ball.CharacterTranslation.y > 0; });
            Assert.True(landing.magnitude > 6);
            // 0.4 is the bounce multiplier: a landing at y -10 would leave at 4.
            Assert.Equal(-0.4f * landing.y, Ball.CharacterTranslation.y, 3);
            Assert.True(Get<CharacterSoundInterface>("Jumper").landBounceOff.isPlaying);
            // Later landings shrink until one at 6 or less stands.
            Until(() => { if (Ball.State == CharacterControl.AvatarState.Fall) { landing = Ball.CharacterTranslation; } return Ball.State == CharacterControl.AvatarState.Stand; });
            Assert.True(landing.magnitude <= 6);
        }

        [Fact]
        public void TheFramesUntilCollisionCountTheStepsToTheContactUpToTheLimitAndTellItsSurface()
        {
            PlayJumperAtRest();
            BehaviourPrediction prediction = BehaviourPrediction.Instance;
            Vector2 normal = Vector2.zero;
            bool sticky = false;
            // From rest and falling, with a limit of 200 frames, the ground is met within the
            // limit with an upward normal.
            int frames = prediction.GetFramesUntilCollision(Vector2.zero, 200, out normal, out sticky, BehaviourPrediction.predictionMovingState.Fall);
            Assert.InRange(frames, 1, 199);
            Assert.Equal(Vector2.up, normal);
            // A limit of 0 gives the same count as 200, while a limit below the count returns the
            // limit itself.
            Assert.Equal(frames, prediction.GetFramesUntilCollision(Vector2.zero, 0, out normal, out sticky, BehaviourPrediction.predictionMovingState.Fall));
            Assert.Equal(frames - 1, prediction.GetFramesUntilCollision(Vector2.zero, frames - 1, out normal, out sticky, BehaviourPrediction.predictionMovingState.Fall));

            // A contact within the jump tells its own surface, not the one of the last prediction.
            sticky = true;
            // sticky is set true beforehand to show that the call overwrites it with the plain
            // ground's false.
            Assert.InRange(prediction.GetFramesUntilCollision(new Vector2(16, -8), 200, out normal, out sticky, BehaviourPrediction.predictionMovingState.Jump), 1, 12);
            Assert.False(sticky);
            Run("touch 640 360", "wait 0.1", "move 740 290", "wait 0.2", "lift");
            Until(() => Ball.State == CharacterControl.AvatarState.Stand && Position.x < -20);
            // After the hop onto the honey, the same kind of jump reports a sticky surface.
            Assert.InRange(prediction.GetFramesUntilCollision(new Vector2(-16, -8), 200, out normal, out sticky, BehaviourPrediction.predictionMovingState.Jump), 1, 12);
            Assert.True(sticky);
        }

        [Fact]
        public void ACannonFiresAlongItsAngleAtTheReleaseWithItsForceTimesTheBounceMultiplierUncapped()
        {
            PlayJumperAtRest();
            RideIntoTheRotatingCannon();
            Run("wait 0.5", "mousedown", "wait 0.02", "mouseup");
            float angle = Get<Transform>("RotatingCannon").rotation.eulerAngles.z;
            Run("wait 0.02");
            Vector2 shot = Ball.CharacterTranslation;
            // Force 110 times 0.4 is 44, above the 40 that bounds a swipe.
            Assert.Equal(110 * 0.4f, shot.magnitude, 3);
            // The direction is (-sin a, cos a): at 0 degrees the shot goes straight up, at 90 to
            // the left.
            Assert.Equal(-Mathf.Sin(angle * Mathf.Deg2Rad), shot.normalized.x, 3);
            Assert.Equal(Mathf.Cos(angle * Mathf.Deg2Rad), shot.normalized.y, 3);
        }
    }
}

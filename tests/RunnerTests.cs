/*
 * Plays the Runner's level, and level 33 for the zone test, through the GameTest helpers. Each
 * test feeds scripted input to Run as command strings ("touch x y", "wait seconds", "lift", "click
 * Name", "key P"). It then waits on a condition with Until and asserts on the runner, the static
 * managers and scene objects fetched by name. The runner is looked up again at every use, so
 * checks stay valid after a level reload puts a new CharacterControl in its place. Most tests end
 * by checking that Engine.Errors stayed empty.
 */
using System;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Runner;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The Runner's level (level 1 of the example) played from the main menu.</summary>
    public class RunnerTests : GameTest
    {
        /// <summary>
        /// Casts the pattern's current instance on every read rather than caching it. After a
        /// reload this yields the new runner, which is what the Runner != fallen and Runner != dead
        /// checks rely on.
        /// </summary>
        private static CharacterControl Runner
        {
            get { return (CharacterControl)CharacterControlPattern.Instance; }
        }

        /// <summary>
        /// World position of the current runner, read fresh each time for the same reason.
        /// </summary>
        private static Vector3 Position
        {
            get { return Runner.transform.position; }
        }

        [Fact]
        public void TheRunnerRunsUpASlopeJumpsTurnsSlidesFlipsAndChangesSpeed()
        {
            PlayRunner(false);
            // Speed is the distance covered in 0.1 s, sampled once early at x > 2 and once past
            // the speed zone at x > 17. If the first sample is 0.5, the second must be 1.0 within
            // one decimal place.
            Until(() => Position.x > 2);
            float x = Position.x;
            Run("wait 0.1");
            float speed = Position.x - x;
            Until(() => Position.x > 17);
            x = Position.x;
            Run("wait 0.1");
            Assert.Equal(2 * speed, Position.x - x, 1);
            // Index 1 is the runner's second AudioSource, the one that carries the zone sound;
            // index 0 carries the step sounds (see the slime test).
            Assert.Equal("speedzone", Get<AudioSource>("Runner").GetComponents<AudioSource>()[1].clip.name);
            Until(() => Position.x > 45);
            // On the slope the runner is tilted 20 degrees and has climbed above y = 4.
            Assert.Equal(20, Runner.transform.rotation.eulerAngles.z, 1);
            Assert.True(Position.y > 4);

            Until(() => Position.x > 80);
            // A 0.04 s tap at the screen centre is a jump; 0.1 s later it is already falling while
            // still above y = 2.
            Run("touch 640 360", "wait 0.04", "lift", "wait 0.1");
            Assert.Equal(CharacterControl.AvatarVState.Fall, Runner.StateV);
            Assert.True(Position.y > 2);
            Until(() => Runner.StateV == CharacterControl.AvatarVState.Run);
            Swipe();
            Run("wait 0.1");
            Assert.Equal(CharacterControl.AvatarHState.Back, Runner.StateH);
            Until(() => Runner.StateH == CharacterControl.AvatarHState.Front);
            Assert.InRange(Position.x, 70, 72);

            // Replay restarts the level, so the test waits until play is unpaused and the runner
            // enabled before giving the next swipe.
            Run("click PauseButton", "wait 0.1", "click ReplayButton");
            Until(() => !GameStateManager.pauseGame && Runner.enabled);
            Swipe();
            Until(() => Position.x < -14);
            // A horizontal drag from (600, 300) to (700, 300), held, is a slide; while sliding the
            // collider shrinks to 1.3 high.
            Run("touch 600 300 700 300", "wait 0.3");
            Assert.Equal(1.3f, Runner.GetComponent<BoxCollider2D>().size.y);
            Run("lift");
            // The wait has two exits, so it cannot hang if the runner turns early; the assertion
            // then requires that it was still facing Back on reaching x < -31.
            Until(() => Position.x < -31 || Runner.StateH == CharacterControl.AvatarHState.Front);
            Assert.Equal(CharacterControl.AvatarHState.Back, Runner.StateH);
            Until(() => Position.x < -43);
            Run("touch 640 360", "wait 0.04", "lift", "wait 0.1");
            Until(() => Runner.StateV == CharacterControl.AvatarVState.Run);
            // Landing after this jump leaves the runner flipped near 180 degrees, running at y =
            // 12.75.
            Assert.InRange(Runner.transform.rotation.eulerAngles.z, 175, 185);
            Assert.Equal(12.75f, Position.y, 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASlimeZoneHalvesTheSpeedTheShiftZonesSwitchTheTerrainAndSpaceRestartsAtOnce()
        {
            // Level 33 (wheel 5) holds them to the left of the start.
            Start(false, false, "wait 2");
            LevelManager.LoadLevel(33);
            Until(() => !GameStateManager.pauseGame);
            Swipe();
            Until(() => Position.x < -4);
            float x = Position.x;
            Run("wait 0.1");
            // The runner heads left here, so distance is old x minus new x.
            float speed = x - Position.x;
            Until(() => Position.x < -14);
            x = Position.x;
            Run("wait 0.1");
            Assert.Equal(speed / 2, x - Position.x, 1);
            AudioSource[] sounds = Runner.GetComponents<AudioSource>();
            Assert.Equal("slime", sounds[1].clip.name);
            // The step sounds on source 0 switch to the slimestep clips some time after entering
            // the zone.
            Until(() => sounds[0].clip.name.StartsWith("slimestep"));

            // On terrain A alone it falls through the Bridge (B) into space: the level starts again at once.
            WorldPhysics physics = Runner.GetComponent<WorldPhysics>();
            Until(() => Position.x < -34);
            Assert.Equal(WorldPhysics.Terrain.A, physics.GetCurrentTerrainLayer());
            // The old instance is kept so the reload can be detected as a different runner.
            CharacterControl fallen = Runner;
            Until(() => Position.y < -10);
            Run("wait 0.6");
            Assert.True(Runner != fallen);
            Assert.Equal(33, Application.loadedLevel);
            // The restart puts the runner back at x = 0 without ever showing the death HUD.
            Assert.Equal(0, Position.x);
            Assert.False(Get<MenuSlideHud>("Hud").IsDead);

            // A jump through the ShiftZoneToggle gives both back, the ShiftZoneB B alone over the Bridge.
            Until(() => !GameStateManager.pauseGame);
            Swipe();
            // Fetched again because the restart replaced the runner and its WorldPhysics.
            physics = Runner.GetComponent<WorldPhysics>();
            Until(() => Position.x < -35);
            Run("touch 640 360", "wait 0.04", "lift", "wait 0.2");
            Assert.Equal(WorldPhysics.Terrain.AB, physics.GetCurrentTerrainLayer());
            Until(() => Position.x < -62);
            Assert.Equal(WorldPhysics.Terrain.B, physics.GetCurrentTerrainLayer());
            // Over the bridge the runner stays on terrain B at y = 1.25.
            Assert.Equal(1.25f, Position.y, 2);
            Until(() => Position.x < -68);
            Assert.Equal(WorldPhysics.Terrain.AB, physics.GetCurrentTerrainLayer());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AStarIsCollectedCountedSoundedShownAndHiddenAfterItsDelay()
        {
            PlayRunner(false);
            Until(() => GameProgressManager.Points > 0);
            // One star is worth 10 points, shown as the digit images "1" and "0" in the counter.
            Assert.Equal(10, GameProgressManager.Points);
            Assert.Equal("1", Get<Image>("Collectables1000").sprite.name);
            Assert.Equal("0", Get<Image>("Collectables0100").sprite.name);
            Assert.True(Playing("CollectibleSounds"));
            Assert.NotNull(Engine.Find("StarEffect(Clone)"));
            Assert.True(Get<SpriteRenderer>("Star1").enabled);
            // The collider is disabled at once so the star cannot be collected twice; the sprite
            // stays visible until the 0.3 s delay passes.
            Assert.False(Get<CircleCollider2D>("Star1").enabled);
            Run("wait 0.3");
            Assert.False(Get<SpriteRenderer>("Star1").enabled);
        }

        [Fact]
        public void AnEffectPlaysItsSoundEachTimeItShowsMutedWhileSoundIsOff()
        {
            PlayRunner(false);
            Until(() => GameProgressManager.Points == 10);
            AudioSource effect = Get<AudioSource>("StarEffect(Clone)");
            Assert.True(effect.isPlaying);
            Assert.False(effect.mute);

            // The third star's effect is the first one again, back from the pool.
            AudioManager.SoundOn = false;
            Until(() => GameProgressManager.Points == 30);
            Assert.True(effect.isPlaying);
            Assert.True(effect.mute);
        }

        [Fact]
        public void TheDeathZoneKillsShowsTheDeathHudAndReloadsTheLevelAndAFlagRecordsItsSpawnPoint()
        {
            PlayRunner(false);
            Assert.Equal(Engine.Find("RespawnFlag1").transform, RespawnManager.GetCurrentSpawnPoint());
            Swipe();
            Until(() => RespawnManager.GetCurrentSpawnPoint() == Engine.Find("RespawnFlag2").transform);
            Assert.False(Get<Animator>("RespawnFlag1").GetBool("isUnfolded"));
            Assert.True(Get<Animator>("RespawnFlag2").GetBool("isUnfolded"));

            Until(() => Position.x < -14);
            // Sliding into the death zone kills the runner and pauses the game.
            Run("touch 600 300 700 300", "wait 0.3", "lift");
            Until(() => Runner.StateLife == CharacterControl.AvatarLifeState.Dead);
            Assert.True(GameStateManager.pauseGame);
            Assert.NotNull(Engine.Find("DeathEffect(Clone)"));
            CharacterControl dead = Runner;
            Until(() => Get<MenuSlideHud>("Hud").IsDead);
            Until(() => Runner != dead);
            // The death reload lands on level 1 with the runner back at x = 0.
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal(0, Position.x);
            Until(() => !GameStateManager.pauseGame);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheLevelEndCompletesTheLevelCountsThePointsAndSavesTheProgress()
        {
            PlayRunner(false);
            Until(() => Open("Congrats"));
            // The Congrats slide reports all 3 stars for this run.
            Assert.Equal(3, Get<MenuSlideCongrats>("Congrats").StarCount);

            // After the restart, level 1 is stored as complete with 65 game points.
            Restart();
            Assert.True(GameProgressData.GetLevelCompleteState(1));
            Assert.Equal(65, GameProgressData.GamePoints);
        }

        [Fact]
        public void PauseFreezesTheRunnerAndResumeGoesOn()
        {
            PlayRunner(false);
            Run("wait 0.5", "click PauseButton", "wait 0.1");
            Vector3 paused = Position;
            Run("wait 1");
            // Positions match exactly because nothing moves while paused.
            Assert.Equal(paused, Position);
            Run("click ResumeButton", "wait 1.5");
            Assert.True(Position.x > paused.x + 5);
        }

        [Fact]
        public void WithDebugTheTimerShowsTheTimeWhilePlayingAndPMarksTheRunner()
        {
            PlayRunner(true);
            Run("wait 0.5");
            // In debug mode the GUI draws a box whose label begins with the current time to two
            // decimals.
            Assert.Contains(Engine.GuiLastFrame, g => g.StartsWith("box: " + Time.time.ToString("F2")));
            Vector3 at = Position;
            // Pressing P logs the current time and places the Cube marker within one unit ahead of
            // the runner.
            string logged = Run("key P", "wait 0.04");
            Assert.Contains(Time.time.ToString("F2"), logged);
            Assert.InRange(Engine.Find("Cube").transform.position.x, at.x, at.x + 1);
            Run("click PauseButton", "wait 0.1");
            // Once paused, no box with the current time is drawn.
            Assert.DoesNotContain(Engine.GuiLastFrame, g => g.StartsWith("box: " + Time.time.ToString("F2")));
        }

        // ----- rules -----

        [Fact]
        public void AJumpRisesForItsJumpOffTimeThenFallsAndACliffDropsWithFixedGravity()
        {
            PlayRunner(false);
            // 0.02 s after lifting, the runner is still in JumpOff; a further 0.1 s has turned it
            // into Fall.
            Run("wait 0.2", "touch 640 360", "wait 0.04", "lift", "wait 0.02");
            Assert.Equal(CharacterControl.AvatarVState.JumpOff, Runner.StateV);
            Run("wait 0.1");
            Assert.Equal(CharacterControl.AvatarVState.Fall, Runner.StateV);
            Until(() => Runner.StateV == CharacterControl.AvatarVState.Run);

            Until(() => Runner.StateV == CharacterControl.AvatarVState.CliffOff);
            Assert.InRange(Position.x, 70, 71);
            // CliffOff lasts between 0.38 and 0.42 s with the runner level at 0 degrees, then
            // turns into Fall until it lands at y = 1.25.
            Run("wait 0.38");
            Assert.Equal(CharacterControl.AvatarVState.CliffOff, Runner.StateV);
            Assert.Equal(0, Runner.transform.rotation.eulerAngles.z, 1);
            Run("wait 0.04");
            Assert.Equal(CharacterControl.AvatarVState.Fall, Runner.StateV);
            Until(() => Runner.StateV == CharacterControl.AvatarVState.Run);
            Assert.Equal(1.25f, Position.y, 2);
        }

        [Fact]
        public void TheSlideLoopDoesNotStartAfterTheSlideHasEnded()
        {
            PlayRunner(false);
            Run("wait 0.2", "touch 600 300 700 300", "wait 0.02", "lift", "wait 0.04");
            // A 0.02 s drag ends the slide, so the collider is back to its full 3.3 height.
            Assert.Equal(3.3f, Runner.GetComponent<BoxCollider2D>().size.y);
            Swipe();
            Run("wait 0.4");
            AudioSource source = Get<AudioSource>("Runner");
            // After the swipe the runner's first source must neither loop nor hold the slide clip,
            // since the slide ended before the loop could start.
            Assert.False(source.loop);
            Assert.NotEqual("slide", source.clip.name);
        }
    }
}

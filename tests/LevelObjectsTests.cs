/*
 * Drives level 1 through the shared GameTest helpers and checks its moving parts frame by frame:
 * the HUD countdown and the clock pickup, the restart when time runs out, the lift and the seesaw,
 * the effect trigger, and the animated background sheet. The rules tests build single objects by
 * hand instead of loading a scene. Most of them set a component's public fields while its object
 * is still inactive, then activate it and unpause the level before stepping frames, so the
 * component starts with its settings already in place. Scene-based tests read state through Get,
 * Find and Any, and most end by asserting that the engine logged no errors.
 */
using System;
using System.Collections.Generic;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The countdown, the clock, the moving terrain, the effect trigger and the animated backgrounds of level 1 (the Runner's).</summary>
    public class LevelObjectsTests : GameTest
    {
        /// <summary>
        /// Read afresh on every access, so after the level reloads it returns the new runner; the
        /// time-up test compares it with a saved transform to detect that reload.
        /// </summary>
        private static Transform Runner
        {
            get { return CharacterControlPattern.Instance.transform; }
        }

        /// <summary>
        /// Walks every engine object and returns the first one whose name matches, or null. It also
        /// finds inactive objects, which the effect test needs because the fountain and sparks
        /// start switched off.
        /// </summary>
        private static GameObject Any(string name)
        {
            foreach (GameObject go in Engine.Objects) { if (go.name == name) { return go; } }
            return null;
        }

        /// <summary>
        /// Joins the sprite names of the two time digits, so a full clock reads "15" and an empty
        /// one reads "00".
        /// </summary>
        private static string Shown()
        {
            return Get<Image>("TimeDigit1").sprite.name + Get<Image>("TimeDigit2").sprite.name;
        }

        [Fact]
        public void TheCountdownFallsWhilePlayingNotWhilePausedAndAClockAddsItsTime()
        {
            // Level 1 starts with 15 seconds on the clock and the digits show them.
            PlayRunner(false);
            Assert.Equal("15", Shown());
            Run("wait 1");
            // One second of play takes one second off the clock, compared to one decimal place.
            Assert.Equal(14, MenuSlideHud.GetTime(), 1);
            Assert.Equal("14", Shown());
            // After a short wait for the pause to take effect, a further second passes with the
            // time unchanged.
            Run("click PauseButton", "wait 0.1");
            float paused = MenuSlideHud.GetTime();
            Run("wait 1");
            Assert.Equal(paused, MenuSlideHud.GetTime());
            Run("click ResumeButton");
            // Resuming may take frames, so the test waits for the pause flag to clear before going
            // on.
            Until(() => !GameStateManager.pauseGame);

            // Once the runner is past x 92, a 0.04 s tap is sent; the test expects that input to
            // bring the runner into the clock.
            Until(() => Runner.position.x > 92);
            Run("touch 640 360", "wait 0.04", "lift");
            float before = MenuSlideHud.GetTime();
            int frames = 0;
            // Steps at most 100 frames, stopping when the clock's collider is disabled, which
            // marks the pickup; every frame stepped costs one fixed step of time.
            for (; frames < 100 && Get<CircleCollider2D>("Clock").enabled; frames++) { Engine.Frame(); }
            // The expected time is the reading before, minus the frames stepped times the fixed
            // step, plus the clock's 10 seconds. For example, 9.0 before and 20 frames at a 0.02
            // step give 9.0 - 0.4 + 10 = 18.6, checked to two decimals.
            Assert.Equal(before - frames * Time.fixedDeltaTime + 10, MenuSlideHud.GetTime(), 2);
            Assert.True(Playing("Clock"));
            Assert.NotNull(Engine.Find("ClockEffect(Clone)"));
            // The clock's sprite stays visible just after the pickup and is hidden 0.32 s later.
            Assert.True(Get<SpriteRenderer>("Clock").enabled);
            Run("wait 0.32");
            Assert.False(Get<SpriteRenderer>("Clock").enabled);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RunningOutOfTimePlaysTheTimeUpOnceAndRestartsTheLevel()
        {
            PlayRunner(false);
            // After the swipe nothing else is done, so the test simply waits for the HUD to report
            // time up.
            Swipe();
            Transform runner = Runner;
            MenuSlideHud hud = Get<MenuSlideHud>("Hud");
            Until(() => hud.IsTimeUp);
            // Running out pauses the game, shows 00 and spawns the time-out effect, all before the
            // runner gets past x 190.
            Assert.True(GameStateManager.pauseGame);
            Assert.Equal("00", Shown());
            Assert.NotNull(Engine.Find("TimeOutEffect(Clone)"));
            Assert.True(runner.position.x < 190);

            // Unpaused during the wait, the level plays on with its time up, and it runs out no more.
            LevelManager.PauseLevel(false);
            Run("wait 0.3");
            Assert.False(GameStateManager.pauseGame);
            Assert.False(hud.IsTimeUp);
            // Because Runner is reread on every check, this holds only once the reloaded scene has
            // its own runner.
            Until(() => Runner != runner);
            Assert.Equal(1, Application.loadedLevel);
            // The reloaded level is scene 1 again, with the runner back at x 0 and, once it
            // unpauses, a full 15 seconds.
            Assert.Equal(0, Runner.position.x);
            Until(() => !GameStateManager.pauseGame);
            Assert.Equal("15", Shown());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheLiftTravelsAndWaitsCarriesTheRunnerAndStopsWhilePausedAndTheSeesawTurnsAndReturns()
        {
            PlayRunner(false);
            Transform lift = Engine.Find("Lift").transform;
            Transform seesaw = Engine.Find("Seesaw").transform;
            // The lift carries a grinding loop that is already playing and audible when the level
            // starts.
            AudioSource grinding = lift.GetComponent<AudioSource>();
            Assert.Equal("grinding", grinding.clip.name);
            Assert.True(grinding.isPlaying && !grinding.mute);

            // Measures the dwell at the top as the time from rising past y 0.99 to falling back
            // below it, expected between 1 and 1.05 s.
            Until(() => lift.position.y > 0.99f);
            float top = Time.time;
            Until(() => lift.position.y < 0.99f);
            Assert.InRange(Time.time - top, 1f, 1.05f);
            // The dwell at the bottom is measured the same way at y -0.99 and is longer, between
            // 1.25 and 1.3 s.
            Until(() => lift.position.y < -0.99f);
            float bottom = Time.time;
            Until(() => lift.position.y > -0.99f);
            Assert.InRange(Time.time - bottom, 1.25f, 1.3f);

            // The seesaw reaches 30 degrees and is still there 0.45 s later. Its return is matched
            // near 0 or near 360 because eulerAngles reports a small negative angle as just under
            // 360.
            Until(() => seesaw.rotation.eulerAngles.z > 29.9f);
            Run("wait 0.45");
            Assert.Equal(30, seesaw.rotation.eulerAngles.z, 3);
            Until(() => seesaw.rotation.eulerAngles.z < 0.01f || seesaw.rotation.eulerAngles.z > 359.99f);

            // Once the runner is past x 122 and the lift is above y -0.5, the runner rides it,
            // standing between 2.15 and 2.3 above the lift's position.
            Until(() => Runner.position.x > 122 && lift.position.y > -0.5f);
            Assert.InRange(Runner.position.y - lift.position.y, 2.15f, 2.3f);

            // While paused, lift and seesaw keep exactly the same position and rotation, and the
            // grinding sound is muted.
            Run("click PauseButton", "wait 0.1");
            Vector3 at = lift.position;
            Quaternion turned = seesaw.rotation;
            Run("wait 1");
            Assert.Equal(at, lift.position);
            Assert.Equal(turned, seesaw.rotation);
            Assert.True(grinding.mute);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheEffectTriggerSwitchesItsEffectsOnAndTheirScriptsStopAndRemoveThem()
        {
            PlayRunner(false);
            GameObject fountain = Any("Fountain");
            GameObject sparks = Any("Sparks");
            // Both effects start inactive, and the trigger switches them on together.
            Assert.False(fountain.activeSelf || sparks.activeSelf);
            Until(() => fountain.activeSelf);
            Assert.True(sparks.activeSelf);
            // IsAlive(false) checks each particle system without its children, so this only proves
            // that the systems themselves are emitting.
            Assert.True(fountain.GetComponent<ParticleSystem>().IsAlive(false) && sparks.GetComponent<ParticleSystem>().IsAlive(false));
            // Under 2.1 s later the fountain object is still active, but its particles are dead
            // even counting children; it sits at y 4 and the sparks have already been switched
            // off.
            Run("wait 2.1");
            Assert.True(fountain.activeSelf);
            Assert.False(fountain.GetComponent<ParticleSystem>().IsAlive(true));
            Assert.Equal(4, fountain.transform.position.y, 1);
            Assert.True(sparks != null && !sparks.activeSelf);
            // One more second and the fountain is switched off too.
            Run("wait 1");
            Assert.False(fountain.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBackgroundStepsThroughItsCellsAtItsRateAndTheCloudsScroll()
        {
            PlayRunner(false);
            Material sheet = Get<MeshRenderer>("Background").material;
            Material clouds = Get<MeshRenderer>("Clouds").material;
            // A scale of 0.25 by 0.5 means the sheet is cut into 4 columns and 2 rows, 8 cells in
            // all.
            Assert.Equal(new Vector2(0.25f, 0.5f), sheet.mainTextureScale);
            var cells = new List<Vector2>();
            float scrolled = clouds.mainTextureOffset.x;
            // Records the offset each time it changes over 50 frames; 8 or 9 distinct cells in
            // that span fixes the animation rate.
            for (int i = 0; i < 50; i++)
            {
                Engine.Frame();
                if (cells.Count == 0 || cells[cells.Count - 1] != sheet.mainTextureOffset) { cells.Add(sheet.mainTextureOffset); }
            }
            Assert.InRange(cells.Count, 8, 9);
            // Turns the first offset into a cell index: the column is x times 4, and the lower
            // row, at y 0, adds 4 because the top row sits at y 0.5. For example, offset (0.5, 0)
            // gives 2 + 4 = 6.
            int first = (int)Math.Round(cells[0].x * 4) + (cells[0].y < 0.25f ? 4 : 0);
            for (int i = 0; i < cells.Count; i++)
            {
                // Each later cell follows the previous one and wraps after 8, so starting from 6
                // the run is 6, 7, 0, 1 and so on, with cell 7 at (0.75, 0) and cell 0 at (0,
                // 0.5).
                int cell = (first + i) % 8;
                Assert.Equal(new Vector2(cell % 4 * 0.25f, cell < 4 ? 0.5f : 0), cells[i]);
            }
            // Adding 1 before the modulo keeps the difference positive if the clouds' offset
            // wrapped past 1; over 50 frames they move 0.1.
            Assert.Equal(0.1f, (clouds.mainTextureOffset.x - scrolled + 1) % 1, 2);
        }

        // ----- rules -----

        [Fact]
        public void MovingTerrainLoopsThroughItsNodesInOrderWaitingAfterEachLegForTheTimeOfTheNodeItLeft()
        {
            // Three nodes at (0,0), (2,0) and (2,2), visited in a loop 0, 1, 2, 0.
            var nodes = new Transform[3];
            Vector2[] at = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2) };
            for (int i = 0; i < 3; i++) { nodes[i] = new GameObject("Node" + i).transform; nodes[i].position = at[i]; }
            GameObject go = Engine.Inactive("Platform", null);
            MovingTerrain terrain = go.AddComponent<MovingTerrain>();
            terrain.waitForTrigger = false;
            terrain.translating = true;
            terrain.translateOnce = false;
            terrain.nodes = nodes;
            // Timer i is the wait after leaving node i, and velocity i is the speed of the leg
            // that starts at node i. The leg from node 2 back to node 0 spans √8 ≈ 2.83 at speed
            // 20.
            terrain.stopTimers = new[] { 0.5f, 0f, 1f };
            terrain.translationVelocities = new[] { 10f, 10f, 20f };
            go.SetActive(true);
            LevelManager.PauseLevel(false);

            var arrivals = new List<string>();
            // Each frame, a node counts as reached within 0.03 of it, but only if the last entry
            // was not the same node, so a wait on a node is logged once.
            for (int i = 0; i < 200; i++)
            {
                Engine.Frame();
                for (int n = 0; n < 3; n++)
                {
                    string arrival = "Node" + n;
                    if ((go.transform.position - nodes[n].position).magnitude < 0.03f && (arrivals.Count == 0 || !arrivals[arrivals.Count - 1].StartsWith(arrival)))
                    {
                        arrivals.Add(arrival + " at " + Time.time.ToString("0.00"));
                    }
                }
            }
            // Legs of 0.2 s, 0.2 s and 0.14 s (the first step taken at the start); the waits after
            // them are those of the nodes left: 0.5 s, none, and 1 s.
            Assert.Equal(new[] { "Node1 at 0.18", "Node2 at 0.88", "Node0 at 1.02", "Node1 at 2.24", "Node2 at 2.94", "Node0 at 3.08" }, arrivals);
        }

        [Fact]
        public void MovingTerrainSetOffByItsTriggerWhileTheLevelRunsGrindsAudibly()
        {
            // The terrain is set to play a two-argument grinding clip, with two nodes 2 apart and
            // a single speed.
            GameObject go = Engine.Inactive("Platform", null);
            MovingTerrain terrain = go.AddComponent<MovingTerrain>();
            terrain.playSound = true;
            terrain.grindingSound = Engine.Clip("grinding", 2);
            terrain.translating = true;
            terrain.nodes = new[] { new GameObject("Node0").transform, new GameObject("Node1").transform };
            terrain.nodes[1].position = new Vector3(2, 0, 0);
            terrain.stopTimers = new float[0];
            terrain.translationVelocities = new[] { 10f };
            go.SetActive(true);
            LevelManager.PauseLevel(false);

            // Setting the terrain off through its trigger while the level is unpaused leaves an
            // AudioSource on the same object that is playing and not muted.
            terrain.ToggleComponent(true);
            AudioSource grinding = go.GetComponent<AudioSource>();
            Assert.True(grinding.isPlaying && !grinding.mute);
        }

        [Fact]
        public void ToggleCFX3sSwitchesEachObjectOffAfterItsOwnTime()
        {
            var objects = new GameObject[3];
            for (int i = 0; i < 3; i++) { objects[i] = new GameObject("Effect" + i); objects[i].SetActive(false); }
            // A trigger collider and a second collider are both created at the origin, so they
            // overlap and the trigger fires on the first frame.
            GameObject go = new GameObject("Trigger", typeof(BoxCollider2D));
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            ToggleCFX3s toggle = go.AddComponent<ToggleCFX3s>();
            toggle.toggableObjects = objects;
            toggle.objectTimes = new[] { 0.5f, 1.5f, 1f };
            new GameObject("Visitor", typeof(CircleCollider2D));

            Engine.Frame();
            Assert.True(objects[0].activeSelf && objects[1].activeSelf && objects[2].activeSelf);
            // Each object switches off after its own time counted from the trigger: at 0.75 s only
            // the 0.5 s one; at 1.25 s also the 1 s one; at 1.75 s the 1.5 s one as well.
            Engine.Run(0.75f);
            Assert.True(!objects[0].activeSelf && objects[1].activeSelf && objects[2].activeSelf);
            Engine.Run(0.5f);
            Assert.True(!objects[0].activeSelf && objects[1].activeSelf && !objects[2].activeSelf);
            Engine.Run(0.5f);
            Assert.False(objects[1].activeSelf);
        }

        [Fact]
        public void TheAnimatorsShownCellCountsColumnsFromTheLeftAndRowsFromTheTop()
        {
            // Expected offsets for cells 1 to 4 of a 2 by 2 sheet, numbered left to right and then
            // top to bottom, with the top row at y 0.5. For example, cell 3 is the left column of
            // the lower row, at (0, 0).
            Vector2[] offsets = { new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0, 0), new Vector2(0.5f, 0) };
            var sheets = new GameObject[4];
            for (int cell = 1; cell <= 4; cell++)
            {
                GameObject go = sheets[cell - 1] = Engine.Inactive("Sheet" + cell, null);
                // Each sheet gets its own named material, so one animator's offset cannot show up
                // on another.
                go.AddComponent<MeshRenderer>().sharedMaterial = Engine.Material("Sheet" + cell);
                UtilityTextureAnimator animator = go.AddComponent<UtilityTextureAnimator>();
                // With spriting and scrolling both off, only showSprite sets the offset.
                animator.isSpriting = false;
                animator.isScrolling = false;
                animator.spriteColumns = 2;
                animator.spriteLines = 2;
                animator.showSprite = cell;
                go.SetActive(true);
            }
            Engine.Frame();
            for (int cell = 1; cell <= 4; cell++)
            {
                Assert.Equal(offsets[cell - 1], sheets[cell - 1].renderer.sharedMaterial.mainTextureOffset);
            }

            // Scrolled, the cell stays under the scroll; chosen again, the new cell replaces the last.
            sheets[0].GetComponent<UtilityTextureAnimator>().isScrolling = true;
            sheets[1].GetComponent<UtilityTextureAnimator>().showSprite = 3;
            Engine.Frame();
            Assert.Equal(0.5f, sheets[0].renderer.sharedMaterial.mainTextureOffset.y);
            Assert.Equal(offsets[2], sheets[1].renderer.sharedMaterial.mainTextureOffset);
        }
    }
}

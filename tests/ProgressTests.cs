/*
 * Follows a level from the menu through the fader, the tutorial and the HUD to completion, and
 * checks the saved progress: points, stars, wheel unlocks, language and sound, kept in
 * SaveGame.sorg under dataPath and read back by Restart. The flow tests drive input through Run.
 * The rules tests call GameProgressData, LanguageManager, LevelManager and MenuManager directly,
 * often through Complete. The slips tests replay single paths through the menus and levels.
 */
using System.IO;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The level flow and the saved progress, and the rules they rest on.</summary>
    public class ProgressTests : GameTest
    {
        private string SaveFile
        {
            get { return Path.Combine(dataPath, "SaveGame.sorg"); }
        }

        /// <summary>
        /// The level is selected first because AdjustDataOnLevelCompletion records its points and
        /// bonus against the selected level.
        /// </summary>
        private static void Complete(int level, int points, int bonus)
        {
            GameProgressData.SetSelectedLevel(level);
            GameProgressData.AdjustDataOnLevelCompletion(points, bonus);
        }

        [Fact]
        public void StartingALevelFadesTheMenuShowsTheLevelAndItsTutorialThenTheHud()
        {
            StartAtMainMenu();
            // Play sounds startLevel and hides the level select. About 1.5 s later scene 1 loads
            // behind the fader with the game paused; the tutorial follows, then the HUD, and play
            // begins about 1.1 s after the HUD appears.
            Run("click PlayButton", "wait 1.5", "click Wheel1", "wait 1", "click Wheel1Play", "wait 0.1");
            Assert.True(Playing("startLevel"));
            Assert.False(Open("LevelSelect"));

            Run("wait 1.5");
            Assert.Equal(1, Application.loadedLevel);
            Assert.True(Open("LevelFader"));
            Assert.True(GameStateManager.pauseGame);
            Run("wait 3");
            Assert.True(Open("Tutorial"));
            Run("wait 3");
            Assert.True(Open("Hud"));
            Assert.True(GameStateManager.pauseGame);
            Run("wait 1.1");
            Assert.False(GameStateManager.pauseGame);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WithoutTutorialTheHudFollowsTheFaderAndTheLevelRunsAbout2Point2SecondsLater()
        {
            StartAtMainMenu();
            // With tutorials off, level 9 goes from the fader straight to the HUD, still paused,
            // and unpauses within a second.
            Run("click OptionsButton", "wait 1.5", "click TutorialsButton", "click OptionsBack", "wait 1.5");
            LevelManager.LoadLevel(9);
            Run("wait 2.9");
            Assert.True(Open("LevelFader"));
            Run("wait 1.4");
            Assert.True(Open("Hud"));
            Assert.False(Open("Tutorial"));
            Assert.True(GameStateManager.pauseGame);
            Run("wait 1");
            Assert.False(GameStateManager.pauseGame);
        }

        [Fact]
        public void TheTutorialsToggleTurnsItsModesTutorialOffAndThatModesNextLevelGoesToTheHud()
        {
            StartAtMainMenu();
            Run("click PlayButton", "wait 1.5", "click Wheel1", "wait 1", "click Wheel1Play", "wait 5");
            Assert.True(Open("Tutorial"));
            // Unticking the toggle turns off the runner mode's tutorial only. Level 2 then goes
            // straight to the HUD, while level 9 still opens its tutorial with the toggle ticked.
            Run("click TutorialToggle");
            Assert.False(Get<Toggle>("TutorialToggle").isOn);
            Assert.False(GameProgressData.TutorialRunner);

            LevelManager.LoadLevel(2);
            Run("wait 4.5");
            Assert.False(Open("Tutorial"));
            Assert.True(Open("Hud"));
            LevelManager.LoadLevel(9);
            Run("wait 4.5");
            Assert.True(Open("Tutorial"));
            Assert.True(Get<Toggle>("TutorialToggle").isOn);
            Assert.False(GameProgressData.TutorialRunner);
        }

        [Fact]
        public void InALevelThePlayerPausesResumesReplaysAndLeaves()
        {
            StartAtMainMenu();
            PlayLevel1();
            Run("click PauseButton", "wait 0.1");
            Assert.True(Open("PauseMenu"));
            Assert.True(GameStateManager.pauseGame);
            Assert.True(Playing("pauseGame_Activate"));

            Run("click ResumeButton", "wait 1.1");
            Assert.True(Open("Hud"));
            Assert.False(GameStateManager.pauseGame);
            // Escape opens the pause menu from play and closes it again.
            Run("key Escape", "wait 0.1");
            Assert.True(Open("PauseMenu"));
            // With a gamepad connected, button 7 opens the pause menu as well.
            Run("key Escape", "wait 1.5", "pad Controller (XBOX 360 For Windows)", "wait 3.1", "button 7", "wait 0.1");
            Assert.True(Open("PauseMenu"));

            GameObject before = Engine.Find("Hud");
            // A pad command with no name disconnects the gamepad. Replay then reloads scene 1 and
            // destroys the old HUD, so the saved reference compares equal to null by Unity's
            // destroyed-object equality.
            Run("pad", "wait 3.1", "click ReplayButton", "wait 1.2");
            Assert.True(before == null);
            Assert.Equal(1, Application.loadedLevel);
            Assert.True(Open("Hud"));
            Assert.False(GameStateManager.pauseGame);

            // Leaving loads scene 81, the level select, in the InterruptLevel state.
            Run("click PauseButton", "wait 0.1", "click LeaveButton", "wait 1.5");
            Assert.Equal(81, Application.loadedLevel);
            Assert.True(Open("LevelSelect"));
            Assert.Equal(PanelManager_Bundles.MenuState.InterruptLevel, PanelManager_Bundles.State);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CompletingALevelCountsItsPointsAndStarsAndTurnsTheWheelToTheNextLevel()
        {
            StartAtMainMenu();
            PlayLevel1();
            // Forty 1-point pickups and one 15-point pickup with its flag set give two stars. The
            // points digits read 4 and 0, and the cash digits read 5 and 5 once the
            // congratulations animation reaches state 4.
            GameProgressManager.Points = 0;
            for (int i = 0; i < 40; i++) { GameProgressManager.Collect(1, false); }
            GameProgressManager.Collect(15, true);
            LevelManager.CompleteLevel();
            Run("wait 0.1");
            Assert.True(Open("Congrats"));
            Assert.Equal(2, Get<MenuSlideCongrats>("Congrats").StarCount);
            Assert.Equal("4", Get<Image>("Points1000").sprite.name);
            Assert.Equal("0", Get<Image>("Points0100").sprite.name);

            Run("wait 9");
            Assert.Equal(4, Get<MenuSlideCongrats>("Congrats").AnimState);
            Assert.Equal("5", Get<Image>("Cash1000").sprite.name);
            Assert.Equal("5", Get<Image>("Cash0100").sprite.name);
            Assert.True(GameProgressData.GetLevelCompleteState(1));

            // Continue returns to the level select. Level 2's image is enabled after about 3 s, by
            // which time the wheel has turned 45 degrees to the newly selected level.
            Run("click ContinueButton", "wait 0.5");
            Assert.Equal(81, Application.loadedLevel);
            Assert.True(Open("LevelSelect"));
            Assert.False(Get<Image>("Level2").enabled);
            Run("wait 3");
            Assert.True(Get<Image>("Level2").enabled);
            Assert.Equal(2, GameProgressData.SelectedLevel);
            Assert.Equal(45, Get<Transform>("Wheel1TurnAnchor").rotation.eulerAngles.z, 3);
        }

        [Fact]
        public void APerfectWheelOpensTheAchievementsAndTheLastLevelTheGameCompleteSlideAndCredits()
        {
            StartAtMainMenu();
            // Levels 1 to 7 at 50 points each, plus level 8 played at 50, perfect the first wheel,
            // so Continue opens the achievements with the first award unlocked.
            for (int level = 1; level <= 7; level++) { Complete(level, 50, 0); }
            LevelManager.LoadLevel(8);
            Run("wait 10");
            GameProgressManager.Collect(50, false);
            LevelManager.CompleteLevel();
            Run("wait 1", "click ContinueButton", "wait 0.5");
            Assert.True(Open("Achievements"));
            Assert.Equal(1, Get<MenuSlideAchievements>("Achievements").PerfectWheel);
            Assert.True(Get<Image>("Award1Unlocked").enabled);

            // Completing level 80 leads to the game-complete slide, and backing out of it opens
            // the credits.
            LevelManager.LoadLevel(80);
            Run("wait 10");
            LevelManager.CompleteLevel();
            Run("wait 1", "click ContinueButton", "wait 0.5");
            Assert.True(Open("GameComplete"));
            Run("click CompleteBack", "wait 1.5");
            Assert.True(Open("Credits"));
        }

        [Fact]
        public void ProgressIsWrittenAtTheFirstStartKeptAcrossLevelsResetAndCheated()
        {
            // The save file exists before the test starts anything, so it was written at the first
            // start.
            Assert.True(File.Exists(SaveFile));
            StartAtMainMenu();
            // 30 points plus a 5 bonus are saved as 35 and survive a restart.
            Complete(1, 30, 5);
            Restart();
            Assert.True(GameProgressData.GetLevelCompleteState(1));
            Assert.Equal(35, GameProgressData.GamePoints);

            StartAtMainMenu();
            // Confirming the restore clears the progress at once and writes it, so the restart
            // finds 0 points.
            Run("click OptionsButton", "wait 1.5", "click RestoreButton", "wait 1.5", "click RestoreYes", "wait 1.5");
            Assert.True(Open("Options"));
            Assert.False(GameProgressData.GetLevelCompleteState(1));
            Restart();
            Assert.Equal(0, GameProgressData.GamePoints);

            StartAtMainMenu();
            // The cheat button marks everything done, up to wheel 10 perfected and level 80
            // complete, and that too is saved.
            Run("click OptionsButton", "wait 1.5", "click CheatButton");
            Assert.True(GameProgressData.GetWheelPerfectedState(10));
            Restart();
            Assert.True(GameProgressData.GetLevelCompleteState(80));
        }

        [Fact]
        public void TheCheatButtonTakesNoClickUnlessCheatsAreAllowed()
        {
            Start(false, false);
            // Cheats are disallowed on the manager before the options are reached, so the click
            // changes nothing.
            GameProgressManager.Instance.allowCheat = false;
            Run("wait 2", "click OptionsButton", "wait 1.5", "click CheatButton");
            Assert.False(GameProgressData.GetLevelCompleteState(1));
        }

        // ----- rules -----

        [Fact]
        public void StarsFollowTheShareOfTheLevelsPoints()
        {
            // With 50 as a full score, the star thresholds lie just above half, just above three
            // quarters, and at the full score: 25 gives 0 stars and 26 gives 1, 37 gives 1 and 38
            // gives 2, 49 gives 2 and 50 gives 3.
            Start(false, false);
            int[] points = { 25, 26, 37, 38, 49, 50 };
            int[] stars = { 0, 1, 1, 2, 2, 3 };
            for (int i = 0; i < points.Length; i++)
            {
                Complete(1, points[i], 0);
                Assert.Equal(stars[i], GameProgressData.GetLevelStarsLast());
            }
            // A later, lower score changes the last result but not the best stars or the perfected
            // flag.
            Complete(1, 30, 0);
            Assert.Equal(3, GameProgressData.GetLevelStarsMax(1));
            Assert.True(GameProgressData.GetLevelPerfectedState(1));
        }

        [Fact]
        public void AWheelUnlocksOnceUnlockableAndPaidForAndTheFirstIsFree()
        {
            StartAtMainMenu();
            // 50 points plus a 450 bonus make 500, enough to pay, but wheel 2 is not yet
            // unlockable and so is refused.
            Complete(1, 50, 450);
            Assert.False(GameProgressData.TryToUnlockWheel(2));
            for (int level = 2; level <= 7; level++) { Complete(level, 0, 0); }
            Assert.Equal(500, GameProgressData.GamePoints);
            Assert.False(GameProgressData.TryToUnlockWheel(2));

            // Completing level 8 makes wheel 2 unlockable. The unlock then spends all 500 points
            // while the lifetime total stays at 500, a second unlock fails, and wheel index 0
            // costs nothing.
            Complete(8, 0, 0);
            Assert.True(GameProgressData.GetWheelUnlockableState(2));
            Assert.True(GameProgressData.TryToUnlockWheel(2));
            Assert.Equal(0, GameProgressData.GamePoints);
            Assert.Equal(500, GameProgressData.GamePointsAchievedAlltogether);
            Assert.False(GameProgressData.TryToUnlockWheel(2));
            Assert.Equal(0, GameProgressManager.Instance.GetWheelCost(0));
        }

        [Fact]
        public void TheSaveFileRoundTripsAndAMissingOrShortFileGivesTheDefaults()
        {
            Start(false, false);
            // 40 points plus a 3 bonus give 43; selecting level 12 also saves wheel 2 as the
            // selected wheel.
            Complete(12, 40, 3);
            LanguageManager.SetNextLanguage();
            GameProgressData.Sound = false;
            GameProgressData.SaveDataToFile();
            Restart();
            Assert.Equal(12, GameProgressData.SelectedLevel);
            Assert.Equal(2, GameProgressData.SelectedWheel);
            Assert.Equal(43, GameProgressData.GamePoints);
            Assert.Equal(40, GameProgressData.GetLevelPointsMax(12));
            Assert.Equal(Language.GER, GameProgressData.GameLanguage);
            Assert.False(GameProgressData.Sound);

            byte[] saved = File.ReadAllBytes(SaveFile);
            // A copy cut to its first 100 bytes loads as defaults and is rewritten at full length.
            // Opening it without sharing afterwards shows that no handle was left open.
            File.WriteAllBytes(SaveFile, saved[..100]);
            Restart();
            Assert.Equal(0, GameProgressData.GamePoints);
            Assert.True(GameProgressData.GetWheelUnlockedState(1));
            Assert.Equal(saved.Length, new FileInfo(SaveFile).Length);
            File.Open(SaveFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

            // A deleted file is recreated on the next start, with level 1 selected.
            File.Delete(SaveFile);
            Restart();
            Assert.True(File.Exists(SaveFile));
            Assert.Equal(1, GameProgressData.SelectedLevel);
        }

        [Fact]
        public void LanguagesFollowInTheirOrderAndWrapAround()
        {
            // From English, each step moves to the next language in this order, and after Italian
            // it wraps back to English.
            Language[] order = { Language.GER, Language.FRA, Language.ESP, Language.ITA, Language.ENG };
            LanguageManager.SetLanguage(Language.ENG);
            foreach (Language next in order)
            {
                LanguageManager.SetNextLanguage();
                Assert.Equal(next, GameProgressData.GameLanguage);
            }
        }

        [Fact]
        public void PausingTellsTheListenersOncePerPause()
        {
            // A pause request that repeats the current state does not notify; each real change
            // does: pause makes 1, unpause 2 and pause again 3. The handler is removed at the end
            // so the counter does not outlive the test.
            int events = 0;
            PauseHandler count = pause => events++;
            LevelManager.RegisterForPauseLevelEvent(count);
            LevelManager.PauseLevel(true);
            LevelManager.PauseLevel(true);
            Assert.Equal(1, events);
            LevelManager.PauseLevel(false);
            LevelManager.PauseLevel(true);
            Assert.Equal(3, events);
            LevelManager.UnregisterFromPauseEvent(count);
        }

        [Fact]
        public void ABufferedMenuIsShownOnceByTheNextScene()
        {
            StartAtMainMenu();
            // A buffered menu is shown by the next scene load and then cleared, so a second load
            // does not show it again.
            MenuManager.BufferMenuCall(CalledMenu.Credits);
            GameStateManager.LoadEmptyLevel();
            Run("wait 0.1");
            Assert.True(Open("Credits"));
            Assert.Equal(CalledMenu.None, MenuManager.BufferedMenu);

            GameStateManager.LoadEmptyLevel();
            Run("wait 0.1");
            Assert.False(Open("Credits"));
        }

        // ----- slips -----

        [Fact]
        public void ATutorialOpenedFromThePauseMenuReturnsThereEachTime()
        {
            StartAtMainMenu();
            PlayLevel1();
            // A tutorial opened from the pause menu returns to the pause menu, both the first time
            // and again, and the game stays paused while it is open.
            Run("click PauseButton", "wait 1.5", "click TutorialButton", "wait 1.5", "click TutorialClose", "wait 1.5");
            Assert.True(Open("PauseMenu"));
            Run("click TutorialButton", "wait 4");
            Assert.True(Open("Tutorial"));
            Assert.True(GameStateManager.pauseGame);
            Run("click TutorialClose", "wait 1.5");
            Assert.True(Open("PauseMenu"));
        }

        [Fact]
        public void NoStarSoundPlaysForALevelWithoutStars()
        {
            StartAtMainMenu();
            PlayLevel1();
            // With zero points, the 500 frames are enough for the congratulations animation to
            // reach state 4, and a star sound is never heard during it.
            GameProgressManager.Points = 0;
            LevelManager.CompleteLevel();
            bool starSound = false;
            for (int i = 0; i < 500; i++)
            {
                Engine.Frame();
                starSound |= Playing("star_Rating_1");
            }
            Assert.Equal(4, Get<MenuSlideCongrats>("Congrats").AnimState);
            Assert.False(starSound);
        }

        [Fact]
        public void WithoutAGamepadTheSelectorHighlightsEveryWheel()
        {
            StartAtMainMenu();
            Run("click PlayButton", "wait 1.5");
            // Without a gamepad, every wheel's selector is yellow, the first and the fifth alike.
            Assert.Equal(new Color(1, 1, 0), Get<Image>("Wheel1Selector").color);
            Assert.Equal(new Color(1, 1, 0), Get<Image>("Wheel5Selector").color);
        }
    }
}

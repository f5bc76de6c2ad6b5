/*
 * Plays the menu scene as a user would. It feeds scripted clicks, keys, touches, mouse drags and
 * gamepad input through Run, then checks which panel is open, which sound is playing and what
 * progress holds. Start, StartAtMainMenu, PlayLevel1 and Restart come from the GameTest base.
 * Tests follow an action with Restart when they need to show that the change survives into a fresh
 * start. The 1.5 s waits between clicks let a menu transition finish before the next input
 * arrives.
 */
using System.IO;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The menu scene's jobs, run as a user does through the example.</summary>
    public class MenuTests : GameTest
    {
        [Fact]
        public void TheSplashOpensTheMainMenuByItself()
        {
            // Of Start's two flags, the debug-tools test passes the first as true and the Android
            // test the second. Here the splash (OBBData) is still up at 0.5 s and gives way to the
            // main menu within a further second.
            Start(false, false, "wait 0.5");
            Assert.True(Open("OBBData"));
            Assert.False(Open("MainMenu"));

            Run("wait 1");
            Assert.True(Open("MainMenu"));
            Assert.False(Open("OBBData"));
        }

        [Fact]
        public void MenuButtonsOpenTheirMenusWithTheSoundOfTheirRole()
        {
            StartAtMainMenu();
            // A forward button plays buttonConfirm and a back button plays buttonBack.
            Run("click OptionsButton", "wait 0.1");
            Assert.True(Open("Options"));
            Assert.True(Playing("buttonConfirm"));

            Run("wait 1.5", "click OptionsBack", "wait 0.1");
            Assert.True(Open("MainMenu"));
            Assert.True(Playing("buttonBack"));

            Run("wait 1.5", "click CreditsButton", "wait 1.5");
            Assert.True(Open("Credits"));
            // Escape leaves the credits, so that QuitButton on the main menu can be reached next.
            Run("key Escape", "wait 1.5", "click QuitButton", "wait 1.5");
            Assert.True(Open("QuitPopUp"));
            Run("click QuitNo", "wait 1.5", "click OptionsButton", "wait 1.5", "click RestoreButton", "wait 1.5");
            Assert.True(Open("RestorePopUp"));
            // Declining the restore pop-up returns to Options, not to the main menu.
            Run("click RestoreNo", "wait 1.5");
            Assert.True(Open("Options"));
            Run("click OptionsBack", "wait 1.5", "click AchievementsButton", "wait 1.5");
            Assert.True(Open("Achievements"));
            Run("click AchievementsBack", "wait 1.5");
            Assert.True(Open("MainMenu"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LevelSelectBrowsesZoomsAndTurnsWheelsAndRefusesLockedOnes()
        {
            StartAtMainMenu();
            // RightArrow is refused here: the state stays ChooseWheel, the denial sound plays and
            // the scroll anchor does not move.
            Run("click PlayButton", "wait 1.5", "key RightArrow", "wait 0.1");
            Assert.Equal(PanelManager_Bundles.MenuState.ChooseWheel, PanelManager_Bundles.State);
            Assert.True(Playing("denialSound"));
            Assert.Equal(0, Get<Transform>("ScrollAnchor").position.x);

            // Zoomed into wheel 1, LeftArrow from the first level is refused and the wheel stays
            // at 0 degrees.
            Run("wait 1", "click Wheel1", "wait 1", "key LeftArrow", "wait 0.1");
            Assert.Equal((int)ZoomState.ZoomIn, Get<MenuSlideZoom>("LevelSelect").State);
            Assert.True(Playing("denialSound"));
            Assert.Equal(0, Get<Transform>("Wheel1TurnAnchor").rotation.eulerAngles.z);

            // Once level 1 is completed with 50 points, RightArrow plays nextLevel and turns the
            // wheel 45 degrees to the next level.
            GameProgressData.SetSelectedLevel(1);
            GameProgressData.AdjustDataOnLevelCompletion(50, 0);
            Run("wait 1", "key RightArrow", "wait 0.1");
            Assert.True(Playing("nextLevel"));
            Run("wait 1.2");
            Assert.Equal(45, Get<Transform>("Wheel1TurnAnchor").rotation.eulerAngles.z, 3);

            Run("key Escape", "wait 1.5");
            Assert.Equal((int)ZoomState.ZoomOut, Get<MenuSlideZoom>("LevelSelect").State);
            // After CheatFileData, a 100-pixel touch drag to the left scrolls one page to -960,
            // and a mouse drag to the right brings it back.
            GameProgressData.CheatFileData();
            Run("touch 600 300", "move 500 300", "lift", "wait 1.5");
            Assert.Equal(-960, Get<Transform>("ScrollAnchor").position.x, 3);
            Run("mousedown", "mouse 600 300", "mouse 700 300", "mouseup", "wait 1.5");
            Assert.Equal(0, Get<Transform>("ScrollAnchor").position.x, 3);
            // A named pad connects a gamepad; after a 3.1 s wait, pushing axis 1 and releasing it
            // scrolls one page again.
            Run("pad Controller (XBOX 360 For Windows)", "wait 3.1", "axis 1 1", "wait 0.1", "axis 1 0", "wait 1.5");
            Assert.Equal(-960, Get<Transform>("ScrollAnchor").position.x, 3);
        }

        [Fact]
        public void AWheelIsUnlockedOnlyWithEnoughPointsAndTheUnlockIsSaved()
        {
            StartAtMainMenu();
            // Eight completions at 40 points give 320, fewer than the 500 the unlock costs, so the
            // click is refused, the lock-denial state is shown and nothing is saved.
            for (int level = 1; level <= 8; level++)
            {
                GameProgressData.SetSelectedLevel(level);
                GameProgressData.AdjustDataOnLevelCompletion(40, 0);
            }
            Run("click PlayButton", "wait 1.5", "key RightArrow", "wait 1.5", "click Wheel2Lock", "wait 0.1");
            Assert.True(Playing("denialSound"));
            Assert.Equal((int)ZoomState.LockDenial, Get<MenuSlideZoom>("LevelSelect").State);
            Assert.False(GameProgressData.GetWheelUnlockedState(2));

            // Completing the selected level 8 again with 40 points and a 180 bonus raises the
            // total to 40 × 9 + 180 = 540; paying 500 leaves 40.
            GameProgressData.AdjustDataOnLevelCompletion(40, 180);
            Run("wait 1", "click Wheel2Lock", "wait 0.1");
            Assert.True(Playing("cashRegister"));
            Assert.Equal(40 * 9 + 180 - 500, GameProgressData.GamePoints);
            Run("wait 2.5");
            Assert.False(Get<Image>("Wheel2Lock").enabled);

            // After a restart, both the unlock and the remaining 40 points are still there.
            Restart();
            Assert.True(GameProgressData.GetWheelUnlockedState(2));
            Assert.Equal(40, GameProgressData.GamePoints);
        }

        [Fact]
        public void OptionsSwitchSoundTutorialsAndLanguage()
        {
            StartAtMainMenu();
            // Switching sound off clears the saved flag, mutes the background music and swaps the
            // on and off labels.
            Run("click OptionsButton", "wait 1.5", "click SoundButton");
            Assert.False(GameProgressData.Sound);
            Assert.True(Get<AudioSource>("backgroundSound").mute);
            Assert.True(Get<Text>("SoundOff").enabled);
            Assert.False(Get<Text>("SoundOn").enabled);

            // The tutorials button turns tutorials off both for the session and in the saved
            // runner setting.
            Run("click TutorialsButton");
            Assert.False(TutorialManager.TutorialOn);
            Assert.False(GameProgressData.TutorialRunner);
            Assert.True(Get<Text>("TutorialsOff").enabled);

            // One press moves the language from English to German. The options label shows the new
            // language after going back.
            Run("click LanguageButton");
            Assert.Equal(Language.GER, GameProgressData.GameLanguage);
            Assert.Equal("Deutsch", Get<Text>("LanguageLabel").text);
            Run("click OptionsBack", "wait 1.5");
            Assert.Equal("Optionen", Get<Text>("OptionsLabel").text);
        }

        [Fact]
        public void QuitSavesTheProgressAndEndsTheProgram()
        {
            StartAtMainMenu();
            // Sound is switched off before quitting, so the restart can show that quitting saved
            // the progress.
            Run("click OptionsButton", "wait 1.5", "click SoundButton", "click OptionsBack", "wait 1.5",
                "click QuitButton", "wait 1.5", "click QuitYes");
            Assert.True(global::Example.Host.Done);

            Restart();
            Assert.False(GameProgressData.Sound);
        }

        [Fact]
        public void OnAndroidTheMissingExpansionFileIsAskedForAndFoundOnceItIsThere()
        {
            // Started as Android with no expansion file present, the splash shows the download
            // prompt and button, and the log reports that the automatic download failed.
            string output = Start(false, true, "wait 1.5");
            Assert.Equal(RuntimePlatform.Android, Application.platform);
            Assert.True(Get<Text>("PleaseDownloadMessage").enabled);
            Assert.True(Get<Selectable>("DownloadButton").enabled);
            Assert.Contains("Automatic .OBB download failed", output);

            Run("click DownloadButton", "wait 2");
            Assert.True(Get<Text>("DownloadingMessage").enabled);
            Assert.True(Open("OBBData"));

            // Writing an empty file at the expected expansion path is enough: within a second the
            // main menu opens.
            Directory.CreateDirectory(Path.Combine(dataPath, "obb"));
            File.WriteAllText(Path.Combine(dataPath, "obb", "main.1.lanvaren.obb"), "");
            Run("wait 1");
            Assert.True(Open("MainMenu"));
        }

        [Fact]
        public void EachSceneAsksForItsMusicAndSoundOffMutesIt()
        {
            StartAtMainMenu();
            AudioSource music = Get<AudioSource>("backgroundSound");
            // Each scene picks its own track, which the test tells apart by clip name: MENU_ in
            // the menus and RUN_ in level 1, where the music plays at volume 0.7.
            Assert.StartsWith("MENU_", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.False(Playing("buttonConfirm"));

            PlayLevel1();
            Assert.StartsWith("RUN_", music.clip.name);
            Assert.Equal(0.7f, music.volume, 1);
            Run("click PauseButton", "wait 0.1", "click LeaveButton", "wait 3");
            Assert.StartsWith("MENU_", music.clip.name);

            // Two BundlesBack clicks lead back to the main menu, from which the options are
            // reached.
            Run("click BundlesBack", "wait 2", "click BundlesBack", "wait 2", "click OptionsButton", "wait 1.5", "click SoundButton");
            Assert.True(music.mute);
            // Switching sound back on unmutes the music, which has kept playing.
            Run("click SoundButton", "wait 0.1");
            Assert.False(music.mute);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void MusicFadesInWhenSoundIsSwitchedOnAfterALaunchWithSoundOff()
        {
            // With sound off at launch, no clip is assigned at all.
            GameProgressData.Sound = false;
            StartAtMainMenu();
            AudioSource music = Get<AudioSource>("backgroundSound");
            Assert.Null(music.clip);
            // Switching sound on starts a fade: after 0.5 s the volume is below 1 and there is
            // still no clip, by 2 s the menu track is playing, and by 3.5 s the volume has reached
            // 0.7.
            Run("click OptionsButton", "wait 1.5", "click SoundButton", "wait 0.5");
            Assert.True(music.volume < 1f);
            Assert.Null(music.clip);

            Run("wait 1.5");
            Assert.StartsWith("MENU_", music.clip.name);
            Assert.True(music.isPlaying);
            Run("wait 1.5");
            Assert.Equal(0.7f, music.volume, 1);
        }

        [Fact]
        public void MusicSwitchedOffWhileTheTrackChangesStartsMuted()
        {
            GameProgressData.Sound = false;
            StartAtMainMenu();
            AudioSource music = Get<AudioSource>("backgroundSound");
            // Sound is switched off again 0.5 s after being switched on, before the clip is
            // assigned; the track still arrives, but muted.
            Run("click OptionsButton", "wait 1.5", "click SoundButton", "wait 0.5", "click SoundButton", "wait 1.5");
            Assert.StartsWith("MENU_", music.clip.name);
            Assert.True(music.mute);
        }

        [Fact]
        public void DebugToolsShowTheirNumbersLoadLevelsAndPause()
        {
            // With debug tools on, the GUI draws a button for each level along with number boxes,
            // and the frame rate is set to 60.
            Start(true, false, "wait 2");
            Assert.Contains("button: Level 1", Engine.GuiLastFrame);
            Assert.Contains("box: 50\n", Engine.GuiLastFrame);
            Assert.Equal(60, Application.targetFrameRate);

            // Clicking a level button loads that scene, and its number then appears in a box.
            Run("click Level 3", "wait 0.1");
            Assert.Equal(3, Application.loadedLevel);
            Assert.Contains("box: 3\n", Engine.GuiLastFrame);
            bool paused = GameStateManager.pauseGame;
            // Space toggles the pause, so the test compares with the value before rather than
            // expecting a fixed one.
            Run("key Space", "wait 0.1");
            Assert.NotEqual(paused, GameStateManager.pauseGame);
        }
    }
}

/*
 * Checks the kit's boot and level handling through the example host. It covers the boot objects
 * and platform settings after a start, which loaded levels GameStateManager records as current,
 * and the input set BuildPortManager picks for each hardware platform. It also covers the
 * self-removal of a second GameStateManager and the sound toggle. Each test runs on statics
 * freshly reset by GameTest and drives the engine through Start, Run and Engine.Frame.
 */
using LanbeTra.GameKit;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class GameKitTests : GameTest
    {
        [Fact]
        public void ExampleStartsWithTheBootObjectsAndTheirSettings()
        {
            // The scene command prints the loaded level's hierarchy and show prints a component's
            // fields; the Contains checks below read that text.
            string output = Start(false, false, "scene", "show GameStateManager", "wait 1");

            Assert.Contains("level 0 (Menu)", output);
            Assert.Contains("  GameStateManager", output);
            Assert.Contains("hardwarePlatform = Desktop", output);
            Assert.Equal(InputTypeCombinations.Mouse_Keyboard_Controller, GameSettings.availableInputs);
            Assert.Equal(HardwarePlatform.Desktop, GameSettings.hardwarePlatform);
            Assert.Equal(82, Application.levelCount);
        }

        [Fact]
        public void LoadLevelRecordsOnlyRealLevelsAsCurrent()
        {
            Start(false, false);

            GameStateManager.LoadLevel(5);
            Engine.Frame();
            Assert.Equal(5, GameStateManager.CurrentLevel);
            Assert.Equal(5, GameStateManager.LoadedLevel);
            Assert.Equal(5, Application.loadedLevel);

            // Level 0 is the menu, so it becomes LoadedLevel while CurrentLevel keeps 5.
            GameStateManager.LoadLevel(0);
            Engine.Frame();
            Assert.Equal(5, GameStateManager.CurrentLevel);
            Assert.Equal(0, GameStateManager.LoadedLevel);

            GameStateManager.LoadEmptyLevel();
            Engine.Frame();
            Assert.Equal(5, GameStateManager.CurrentLevel);
            // The empty level is index 81, the last of the 82 levels counted at start (indices 0
            // to 81).
            Assert.Equal(81, GameStateManager.LoadedLevel);
            Assert.Equal(81, Application.loadedLevel);

            // Reload goes back to CurrentLevel, 5, not to the empty level that was loaded last.
            GameStateManager.ReloadCurrentLevel();
            Engine.Frame();
            Assert.Equal(5, Application.loadedLevel);
        }

        [Fact]
        public void InitialSetupChoosesTheInputsOfTheHardwareKind()
        {
            var port = new GameObject("Port").AddComponent<BuildPortManager>();

            port.hardwarePlatform = HardwarePlatform.Console;
            // InitialSetup picks the input set for the platform and, as the desktop case shows,
            // also copies the platform into GameSettings.
            port.InitialSetup();
            Assert.Equal(InputTypeCombinations.Only_Controller, GameSettings.availableInputs);

            port.hardwarePlatform = HardwarePlatform.Phone;
            port.InitialSetup();
            Assert.Equal(InputTypeCombinations.TouchScreen_Controller, GameSettings.availableInputs);

            port.hardwarePlatform = HardwarePlatform.Desktop;
            port.InitialSetup();
            Assert.Equal(InputTypeCombinations.Mouse_Keyboard_Controller, GameSettings.availableInputs);
            Assert.Equal(HardwarePlatform.Desktop, GameSettings.hardwarePlatform);
        }

        [Fact]
        public void GameStateManagerWithoutBuildPortManagerSaysSo()
        {
            string output = Output(() => new GameObject("Boot").AddComponent<GameStateManager>());

            Assert.Contains("Please add BuildPortManager component to: Boot (UnityEngine.GameObject)", output);
        }

        [Fact]
        public void ACopyFromTheMenuSceneLoadedAgainRemovesItself()
        {
            Start(false, false);
            // The copy is built inactive so both components exist before either wakes, as when the
            // menu scene is loaded a second time.
            GameObject copy = Engine.Inactive("GameStateManager", null);
            copy.AddComponent<BuildPortManager>();
            copy.AddComponent<GameStateManager>();
            copy.SetActive(true);
            Engine.Frame();

            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(copy == null);
            Assert.True(Engine.Find("GameStateManager") != null);
        }

        [Fact]
        public void SwitchSoundStateMutesAndUnmutesTheListener()
        {
            GameSettings.soundOn = true;

            // The call returns the new state and sets the listener volume to 0 or 1 to match it.
            Assert.False(GameSettings.SwitchSoundState());
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(GameSettings.SwitchSoundState());
            Assert.Equal(1f, AudioListener.volume);
        }
    }
}

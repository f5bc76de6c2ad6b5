// The scenes, built in code (no scene files exist): scene 0 and the last, "Empty", are the menu
// scene with the boot objects; level n is a small level of the mode its wheel is given.
using LanbeTra.GameKit;
using LanbeTra.Lanvaren;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        public static bool Debug;
        public static bool Android;

        public static void Build(int index)
        {
            if (index == 0 || index == Host.LEVELS + 1) { BuildMenu(); BuildMenuScene(); }
            else { BuildLevel(index); }
        }

        /// <summary>The wheels, eight levels each, take the four modes in turn.</summary>
        public static SorgenGameType Mode(int level)
        {
            SorgenGameType[] modes = { SorgenGameType.Runner, SorgenGameType.Jumper, SorgenGameType.Hopter, SorgenGameType.Floater };
            return modes[((level - 1) / 8) % modes.Length];
        }

        /// <summary>The boot objects, once (they keep themselves across loads), and the scene's ControllerManager.</summary>
        private static void BuildMenu()
        {
            if (Engine.Find("GameStateManager") == null)
            {
                GameObject boot = Engine.Inactive("GameStateManager", null);
                BuildPortManager port = boot.AddComponent<BuildPortManager>();
                port.osPlatform = Android ? OSPlatform.Android : OSPlatform.Windows;
                port.hardwarePlatform = Android ? HardwarePlatform.Mobile : HardwarePlatform.Desktop;
                port.distributionPlatfrom = Android ? DistributionPlatfrom.GooglePlayStore : DistributionPlatfrom.DesktopSideload;
                boot.AddComponent<GameStateManager>();
                boot.SetActive(true);
            }
            BuildControllerManager();
        }

        /// <summary>A level: its UI (LevelUI.cs), then its play, built by its mode's own file.</summary>
        private static void BuildLevel(int level)
        {
            BuildLevelUI(level);
            switch (Mode(level))
            {
            case SorgenGameType.Runner: BuildRunner(level); break;
            case SorgenGameType.Jumper: BuildJumper(level); break;
            case SorgenGameType.Hopter: BuildHopter(level); break;
            case SorgenGameType.Floater: BuildFloater(level); break;
            }
        }

        static partial void BuildRunner(int level);
        static partial void BuildJumper(int level);
        static partial void BuildHopter(int level);
        static partial void BuildFloater(int level);
    }
}

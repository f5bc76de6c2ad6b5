using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using LanbeTra.GameKit;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A test that starts the game as a fresh program does: the game's static state back to its
    /// first values (the save file is read again from this test's data folder), then the example.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected GameTest()
        {
            Restart();
        }

        /// <summary>Every static of the game's scripts cleared and initialized again, as at a launch.</summary>
        protected static void Restart()
        {
            foreach (Type type in typeof(GameProgressData).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute))) { continue; }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) { f.SetValue(null, null); }
                }
                if (type.TypeInitializer == null) { continue; }
                // Reflection runs a type initializer only once; a call of its own runs it again.
                var initialize = new DynamicMethod("Initialize", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = initialize.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                initialize.Invoke(null, null);
            }
        }

        /// <summary>Starts the example (desktop unless asked) and runs its commands; what it printed.</summary>
        protected string Start(bool debug, bool android, params string[] commands)
        {
            return Output(() =>
            {
                global::Example.Host.Start(dataPath, debug, android);
                foreach (string c in commands) { global::Example.Commands.Run(c); }
            });
        }

        protected string Run(params string[] commands)
        {
            return Output(() =>
            {
                foreach (string c in commands) { global::Example.Commands.Run(c); }
            });
        }

        /// <summary>Started, the splash gone and the main menu open.</summary>
        protected void StartAtMainMenu()
        {
            Start(false, false, "wait 2");
        }

        /// <summary>From the main menu into level 1's HUD, the level running.</summary>
        protected void PlayLevel1()
        {
            Run("click PlayButton", "wait 1.5", "click Wheel1", "wait 1", "click Wheel1Play", "wait 1.6");
            Run("wait 10");
        }

        /// <summary>From the main menu into level 1 (the Runner's), up to the step the level unpauses.</summary>
        protected void PlayRunner(bool debug)
        {
            Start(debug, false, "wait 2", "click PlayButton", "wait 1.5", "click Wheel1", "wait 1", "click Wheel1Play", "wait 8");
            Until(() => !GameStateManager.pauseGame);
        }

        /// <summary>From the start through the cheat (every wheel open) into the first level of the wheel, its tutorial closed, up to the step the level unpauses.</summary>
        protected void PlayFirstLevelOfWheel(int wheel, bool android)
        {
            string click = "click Wheel" + wheel;
            Start(false, android, "wait 2", "click OptionsButton", "wait 1.5", "click CheatButton", "wait 0.5", "click OptionsBack",
                  "wait 1.5", "click PlayButton", "wait 1.5", click, "wait 1.5", click, "wait 1.5", click + "Play");
            Until(() => Open("Tutorial"));
            Run("click TutorialClose");
            Until(() => !GameStateManager.pauseGame);
            Assert.Equal(wheel * 8 - 7, Application.loadedLevel);
        }

        /// <summary>A swipe to the left: a Runner turns round.</summary>
        protected void Swipe()
        {
            Run("touch 640 360", "wait 0.02", "move 400 360", "wait 0.02", "lift");
        }

        /// <summary>Steps the loop until the condition holds (at most 40 s).</summary>
        protected static void Until(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++) { Engine.Frame(); }
            Assert.True(done());
        }

        protected static T Get<T>(string name)
        {
            GameObject go = Engine.Find(name);
            return go == null ? default(T) : go.GetComponent<T>();
        }

        protected static bool Playing(string sound)
        {
            return Get<AudioSource>(sound).isPlaying;
        }

        protected static bool Open(string slide)
        {
            MenuSlide s = Get<MenuSlide>(slide);
            return s != null && s.IsOpen;
        }
    }
}

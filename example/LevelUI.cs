// A level's own UI (scenes 1-80): the level fader, the tutorial of its mode, the HUD, the pause
// menu and the congrats slide, with their buttons (PauseButton, ResumeButton, ReplayButton,
// TutorialButton, LeaveButton, TutorialClose, ContinueButton, ...), the tutorial's
// TutorialToggle wired to MenuSlideTutorial.ToggleTutorial, and the scene's
// ControllerManager. The managers come from the menu scene, kept across loads.
using System;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        private static void BuildLevelUI(int level)
        {
            BuildControllerManager();
            GameObject canvas = Engine.Inactive("LevelCanvas", null);
            Transform c = canvas.transform;
            canvas.AddComponent<SceneBackgroundSound>().backgroundSound =
                (AudioManager.AudioClipsBG)Enum.Parse(typeof(AudioManager.AudioClipsBG), Mode(level).ToString().ToLower());

            MenuSlideLevelFade fader = Slide<MenuSlideLevelFade>("LevelFader", CalledMenu.FadeLevel, c);
            Label("LevelName", fader.transform, "Level " + level);

            MenuSlideTutorial tutorial = Slide<MenuSlideTutorial>("Tutorial", CalledMenu.Tutorial, c);
            tutorial.tutorialType = (TutorialType)Enum.Parse(typeof(TutorialType), Mode(level).ToString());
            // The scene's toggle is on, as uGUI makes one; its changes go to the slide.
            tutorial.tutorialToggle = Ui("TutorialToggle", tutorial.transform).AddComponent<Toggle>();
            tutorial.tutorialToggle.isOn = true;
            tutorial.tutorialToggle.onValueChanged.AddListener(tutorial.ToggleTutorial);
            tutorial.imagesTouch = new[] { Ui("TouchHint", tutorial.transform).AddComponent<Image>() };
            tutorial.textsTouch = new[] { Label("TouchText", tutorial.transform, "Tap to play") };
            tutorial.imagesController = new[] { Ui("PadHint", tutorial.transform).AddComponent<Image>() };
            tutorial.textsController = new[] { Label("PadText", tutorial.transform, "Press A to play") };
            MenuCall<EventHandler_TutorialClose>("TutorialClose", tutorial.transform, CalledMenu.Hud, true);

            MenuSlideHud hud = Slide<MenuSlideHud>("Hud", CalledMenu.Hud, c);
            hud.collectableCounter = Counter("Collectables", hud.transform);
            hud.timeDigitFirst = Ui("TimeDigit1", hud.transform).AddComponent<Image>();
            hud.timeDigitSecond = Ui("TimeDigit2", hud.transform).AddComponent<Image>();
            hud.digits = Digits(21);
            PauseButton("PauseButton", hud.transform, false);
            PauseButton("PausePadButton", hud.transform, true);

            // Each level's countdown; a mode's level may give it another time.
            GameObject counter = Engine.Inactive("TimeCounter", c);
            counter.AddComponent<TimeCounter>();
            counter.SetActive(true);

            MenuSlide pause = Slide<MenuSlide>("PauseMenu", CalledMenu.Pause, c);
            MenuCall("ResumeButton", pause.transform, CalledMenu.Hud, true);
            MenuCall<EventHandler_Replay>("ReplayButton", pause.transform, CalledMenu.Hud, false);
            MenuCall("TutorialButton", pause.transform, CalledMenu.Tutorial, false);
            Button<EventHandler_LevelLeave>("LeaveButton", pause.transform);
            pause.entrySelectable = Find<Selectable>(pause, "ResumeButton");

            MenuSlideCongrats congrats = Slide<MenuSlideCongrats>("Congrats", CalledMenu.Congrats, c);
            congrats.pointsCounter = Counter("Points", congrats.transform);
            congrats.bonusCounter = Counter("Bonus", congrats.transform);
            congrats.currencyCounter = Counter("Cash", congrats.transform);
            Button<EventHandler_LevelComplete>("ContinueButton", congrats.transform);

            foreach (MenuSlide slide in canvas.GetComponentsInChildren<MenuSlide>(true)) { Handlers(slide); }
            canvas.SetActive(true);
            if (Debug) { BuildDebugTools(false); }
        }

        /// <summary>The HUD's pause button: the touch one, or the one shown while a gamepad is in.</summary>
        private static void PauseButton(string name, Transform hud, bool forController)
        {
            EventHandler_Pause button = MenuCall<EventHandler_Pause>(name, hud, CalledMenu.Pause, false);
            button.isPause = true;
            button.isControllerImage = forController;
            button.buttonImage = button.GetComponent<Image>();
            button.buttonSelectable = button.GetComponent<Selectable>();
        }
    }
}

// The menu scene (0, and 81 "Empty"): the game's managers, kept under the GameStateManager
// across loads, and every menu slide with its buttons and the level select's parts. Names a user
// can `click` (see README): PlayButton, OptionsButton, ... on the main menu; Wheel1..Wheel10,
// Wheel2Lock.., Wheel1Left/Right/Play.. and BundlesBack on the level select.
using System.Collections.Generic;
using System.Reflection;
using LanbeTra;
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Everything is built under a canvas that stays inactive until the last step. All slides,
        /// their buttons and each slide's handler list are in place before the canvas is switched
        /// on at the end.
        /// </summary>
        private static void BuildMenuScene()
        {
            // Managers are built only when no object named Managers exists yet. On a later return
            // to this scene, the ones already kept under the GameStateManager are reused, not
            // duplicated.
            if (Engine.Find("Managers") == null) { BuildManagers(); }

            GameObject canvas = Engine.Inactive("MenuCanvas", null);
            Transform c = canvas.transform;
            canvas.AddComponent<SceneBackgroundSound>();

            // The game-data slide starts with only the loading message shown. Its other two
            // messages and the download button's selectable are switched off just below.
            MenuSlideOBB obb = Slide<MenuSlideOBB>("OBBData", CalledMenu.OBBData, c);
            // Follows the Android flag given at start.
            obb.splitOBB = Android;
            obb.loadingMessage = Label("LoadingMessage", obb.transform, "Loading");
            obb.pleaseDownloadMessage = Label("PleaseDownloadMessage", obb.transform, "Please download the game data");
            obb.downloadingMessage = Label("DownloadingMessage", obb.transform, "Downloading");
            // The chained assignment disables both texts in one statement. The loading message
            // keeps its enabled state.
            obb.pleaseDownloadMessage.enabled = obb.downloadingMessage.enabled = false;
            Button<EventHandler_DownloadOBB>("DownloadButton", obb.transform).obbSlide = obb;
            // Find must run after Button, because it looks the button up by its name under the
            // slide.
            obb.downloadButton = Find<Selectable>(obb, "DownloadButton");
            obb.downloadButton.enabled = false;

            MenuSlide main = Slide<MenuSlide>("MainMenu", CalledMenu.Main, c);
            // Built with Button and not MenuCall, so only calledMenu is set here and isBack keeps
            // its default.
            Button<EventHandler_LevelSelect>("PlayButton", main.transform).calledMenu = CalledMenu.LevelSelect;
            // The label goes under the button found by name, so the button must already exist. The
            // label starts with the English text.
            Localized("PlayLabel", Find<Selectable>(main, "PlayButton").transform, "Play", "Spielen", "Jouer", "Jugar", "Gioca");
            MenuCall("OptionsButton", main.transform, CalledMenu.Options, false);
            Localized("OptionsLabel", Find<Selectable>(main, "OptionsButton").transform, "Options", "Optionen", "Options", "Opciones", "Opzioni");
            MenuCall("CreditsButton", main.transform, CalledMenu.Credits, false);
            MenuCall("AchievementsButton", main.transform, CalledMenu.Achievments, false);
            // QuitButton is the main menu's back button. The back flag is true here, while the
            // other main-menu calls pass false.
            MenuCall("QuitButton", main.transform, CalledMenu.Quit, true);
            // The Play button is the first control the menu selects on entry.
            main.entrySelectable = Find<Selectable>(main, "PlayButton");

            MenuSlide options = Slide<MenuSlide>("Options", CalledMenu.Options, c);
            EventHandler_Sound sound = Button<EventHandler_Sound>("SoundButton", options.transform);
            sound.textOn = Label("SoundOn", sound.transform, "Sound: on");
            sound.textOff = Label("SoundOff", sound.transform, "Sound: off");
            EventHandler_Tutorials tutorials = Button<EventHandler_Tutorials>("TutorialsButton", options.transform);
            tutorials.textOn = Label("TutorialsOn", tutorials.transform, "Tutorials: on");
            tutorials.textOff = Label("TutorialsOff", tutorials.transform, "Tutorials: off");
            // Each language name is written in its own language, one per TextLocalizer field, and
            // the label sits on the language button.
            Localized("LanguageLabel", Button<EvenHandler_Language>("LanguageButton", options.transform).transform,
                      "English", "Deutsch", "Français", "Español", "Italiano");
            MenuCall("RestoreButton", options.transform, CalledMenu.Restore, false);
            // The cheat button gets its own Image and Selectable, as the pause buttons do in
            // levels. It returns to Options.
            EventHandler_CheatAll cheat = Button<EventHandler_CheatAll>("CheatButton", options.transform);
            cheat.calledMenu = CalledMenu.Options;
            cheat.buttonImage = cheat.GetComponent<Image>();
            cheat.buttonSelectable = cheat.GetComponent<Selectable>();
            MenuCall("OptionsBack", options.transform, CalledMenu.Main, true);
            // Button returns the handler, so the Selectable is read from the same GameObject.
            options.entrySelectable = sound.GetComponent<Selectable>();

            MenuSlide credits = Slide<MenuSlide>("Credits", CalledMenu.Credits, c);
            MenuCall("CreditsBack", credits.transform, CalledMenu.Main, true);

            MenuSlide quit = Slide<MenuSlide>("QuitPopUp", CalledMenu.Quit, c);
            Button<EventHandler_Quit>("QuitYes", quit.transform);
            MenuCall("QuitNo", quit.transform, CalledMenu.Main, true);

            MenuSlide restore = Slide<MenuSlide>("RestorePopUp", CalledMenu.Restore, c);
            // A confirmed restore goes back to Options, the same target as RestoreNo.
            Button<EventHandler_Reset>("RestoreYes", restore.transform).calledMenu = CalledMenu.Options;
            MenuCall("RestoreNo", restore.transform, CalledMenu.Options, true);

            MenuSlideAchievements awards = Slide<MenuSlideAchievements>("Achievements", CalledMenu.Achievments, c);
            // AchievementsBack is a plain Button, so only isBack is set and calledMenu is not.
            Button<EventHandler_AchieveBack>("AchievementsBack", awards.transform).isBack = true;
            // Ten awards: index i holds Award(i+1), so index 0 is Award1 and index 9 is Award10.
            // All three arrays must match the loop count of 10.
            awards.lockedNumbers = new Text[10];
            awards.lockedImages = new Image[10];
            awards.unlockedImages = new Image[10];
            for (int i = 0; i < 10; i++)
            {
                awards.lockedNumbers[i] = Label("Award" + (i + 1) + "Number", awards.transform, (i + 1).ToString());
                awards.lockedImages[i] = Ui("Award" + (i + 1) + "Locked", awards.transform).AddComponent<Image>();
                awards.unlockedImages[i] = Ui("Award" + (i + 1) + "Unlocked", awards.transform).AddComponent<Image>();
            }

            MenuSlide end = Slide<MenuSlide>("GameComplete", CalledMenu.GameComplete, c);
            Button<EventHandler_CompleteBack>("CompleteBack", end.transform);

            // Must come before the Handlers loop, so the level select's buttons are already there
            // when the handler lists are collected.
            BuildLevelSelect(c);

            // The search includes inactive children. Each slide keeps only the handlers whose
            // nearest slide ancestor is that slide.
            foreach (MenuSlide slide in canvas.GetComponentsInChildren<MenuSlide>(true)) { Handlers(slide); }
            canvas.SetActive(true);
            if (Debug) { BuildDebugTools(true); }
        }

        /// <summary>The level select: ten wheels of eight levels in a row that scrolls, each turning.</summary>
        private static void BuildLevelSelect(Transform c)
        {
            // The back button's handler and selectable are handed to the bundles panel together
            // with the zoom slide.
            MenuSlideZoom zoom = Slide<MenuSlideZoom>("LevelSelect", CalledMenu.LevelSelect, c);
            EventHandler_BundlesBack back = MenuCall<EventHandler_BundlesBack>("BundlesBack", zoom.transform, CalledMenu.Main, true);
            GameObject anchor = Ui("ScrollAnchor", zoom.transform);

            GameObject panel = Ui("Bundles", zoom.transform);
            PanelManager_Bundles bundles = panel.AddComponent<PanelManager_Bundles>();
            bundles.zoomMenuSlide = zoom;
            bundles.menuGroup = panel.AddComponent<CanvasGroup>();
            bundles.slideInput = panel.AddComponent<SlideInputHelper>();
            bundles.scrollAnchor = anchor;
            bundles.backSelectable = back.GetComponent<Selectable>();
            bundles.backHandler = back;
            bundles.currencySpriteCounter = Counter("Currency", panel.transform);
            // Selected wheels are tinted yellow, deselected ones white.
            bundles.selectedColor = new Color(1, 1, 0);
            bundles.deselectedColor = new Color(1, 1, 1);
            bundles.starSprites = Sprites("star1", "star2", "star3");

            // 10 wheels of 8 levels give 80 level entries. Wheel 1 has no lock, so the two lock
            // arrays hold WHEELS - 1 = 9 entries, and wheel i is stored at i - 1.
            const int WHEELS = 10, LEVELS = 8;
            bundles.wheelsPos = new RectTransform[WHEELS];
            bundles.wheelManagers = new PanelManager_Wheel[WHEELS];
            bundles.wheelNavGroups = new CanvasGroup[WHEELS];
            bundles.wheelSelectables = new Selectable[WHEELS];
            bundles.levelSelectables = new Selectable[WHEELS];
            bundles.selectorImages = new Image[WHEELS];
            bundles.starCanvasGroups = new CanvasGroup[WHEELS];
            bundles.lockedWheelImages = new Image[WHEELS - 1];
            bundles.wheelLockedSelectables = new Selectable[WHEELS - 1];
            bundles.unlockedLevelImages = new Image[WHEELS * LEVELS];
            bundles.starLevelImages = new Image[WHEELS * LEVELS];
            for (int i = 0; i < WHEELS; i++)
            {
                string w = "Wheel" + (i + 1);
                EventHandler_WheelFocus focus = Button<EventHandler_WheelFocus>(w, panel.transform);
                focus.wheelIndex = i;
                // The cast holds because Ui always adds a RectTransform.
                bundles.wheelsPos[i] = (RectTransform)focus.transform;
                bundles.wheelSelectables[i] = focus.GetComponent<Selectable>();
                // The selector image is a child of the wheel's focus button.
                bundles.selectorImages[i] = Ui(w + "Selector", focus.transform).AddComponent<Image>();
                // Only wheels 2 to 10 get a lock button (Wheel2Lock to Wheel10Lock). Wheel 2, at i
                // = 1, goes into slot 0 of the lock arrays.
                if (i > 0)
                {
                    EventHandler_WheelUnlock unlock = Button<EventHandler_WheelUnlock>(w + "Lock", focus.transform);
                    unlock.wheelIndex = i;
                    bundles.lockedWheelImages[i - 1] = unlock.GetComponent<Image>();
                    bundles.wheelLockedSelectables[i - 1] = unlock.GetComponent<Selectable>();
                }
                // Each wheel's star images are collected under one CanvasGroup, so a wheel's stars
                // can be shown or hidden as a group.
                GameObject stars = Ui(w + "Stars", focus.transform);
                bundles.starCanvasGroups[i] = stars.AddComponent<CanvasGroup>();

                // The nav object carries the wheel's manager and its turn and play buttons, so the
                // handler search below finds exactly this wheel's buttons.
                GameObject nav = Ui(w + "Nav", focus.transform);
                bundles.wheelNavGroups[i] = nav.AddComponent<CanvasGroup>();
                PanelManager_Wheel wheel = nav.AddComponent<PanelManager_Wheel>();
                wheel.wheelIndex = i;
                wheel.turnAnchor = Ui(w + "TurnAnchor", nav.transform);
                // The level images are placed under the Turn object, so they turn with the wheel
                // image.
                wheel.wheelRot = (RectTransform)Ui(w + "Turn", nav.transform).transform;
                wheel.wheelImage = wheel.wheelRot.gameObject.AddComponent<Image>();
                bundles.wheelManagers[i] = wheel;
                // Levels are numbered from 1 but stored from 0. For i = 2, l runs from 17 to 24,
                // fills slots 16 to 23, and names Level17 to Level24.
                for (int l = i * LEVELS + 1; l <= (i + 1) * LEVELS; l++)
                {
                    bundles.unlockedLevelImages[l - 1] = Ui("Level" + l, wheel.wheelRot).AddComponent<Image>();
                    bundles.starLevelImages[l - 1] = Ui("Level" + l + "Stars", stars.transform).AddComponent<Image>();
                }
                Button<EventHandler_WheelTurn>(w + "Left", nav.transform).turnDirection = WheelTurnDirection.Left;
                Button<EventHandler_WheelTurn>(w + "Right", nav.transform).turnDirection = WheelTurnDirection.Right;
                EventHandler_LevelLoad play = Button<EventHandler_LevelLoad>(w + "Play", nav.transform);
                bundles.levelSelectables[i] = play.GetComponent<Selectable>();
                // After all of a wheel's buttons exist, each turn and play handler under its nav
                // is pointed at that wheel's manager. Inactive children are included in the
                // search.
                foreach (InputHandler_HardwareButton h in nav.GetComponentsInChildren<InputHandler_HardwareButton>(true))
                {
                    if (h is EventHandler_WheelTurn) { ((EventHandler_WheelTurn)h).wheelManager = wheel; }
                    if (h is EventHandler_LevelLoad) { ((EventHandler_LevelLoad)h).wheelManager = wheel; }
                }
            }
        }

        /// <summary>The managers, under the GameStateManager that DontDestroyOnLoad keeps: built once.</summary>
        private static void BuildManagers()
        {
            // Needs an object named GameStateManager to exist, and places Managers under it
            // inactive until every source is set.
            GameObject go = Engine.Inactive("Managers", Engine.Find("GameStateManager").transform);
            go.AddComponent<MenuManager>();
            go.AddComponent<LevelManager>();
            go.AddComponent<GameProgressManager>();
            AudioManager audio = go.AddComponent<AudioManager>();
            // One sound object a source, named as AudioManager's field (`show buttonBack`).
            foreach (FieldInfo f in typeof(AudioManager).GetFields())
            {
                // Only public fields typed AudioSource are used. Each one gets its own child
                // object named after the field, with a clip loaded by that same name, which does
                // not play on awake. The source is then stored into the field by reflection.
                if (f.FieldType != typeof(AudioSource)) { continue; }
                GameObject sound = Engine.Inactive(f.Name, go.transform);
                AudioSource source = sound.AddComponent<AudioSource>();
                source.clip = Engine.Clip(f.Name, 1f);
                source.playOnAwake = false;
                sound.SetActive(true);
                f.SetValue(audio, source);
            }
            // Relies on backgroundSound being one of the AudioSource fields filled above. Its clip
            // loaded by name is dropped, and the source is set to loop.
            audio.backgroundSound.clip = null;
            audio.backgroundSound.loop = true;
            go.SetActive(true);
        }

        /// <summary>The debug tools a debug build places; the start screen's level buttons in the menu, the timer in levels.</summary>
        private static void BuildDebugTools(bool startScreen)
        {
            // The menu gets the start screen's level buttons and the levels get the timer. Both
            // get the FPS counter, level count, frame-rate setter and input manager.
            GameObject go = Engine.Inactive("DebugTools", null);
            if (startScreen)
            {
                DebugStartScreen levels = go.AddComponent<DebugStartScreen>();
                levels.buttonSize = new Vector2(0.1f, 0.05f);
                levels.guiStyleTimer = new GUIStyle();
            }
            else { go.AddComponent<DebugTimer>().timerSize = 20; }
            go.AddComponent<DebugFPSCounter>().counterPos = new Vector2(0.95f, 0f);
            DebugLevelCount count = go.AddComponent<DebugLevelCount>();
            count.counterPos = new Vector2(0.9f, 0f);
            count.guiStyleCounter = new GUIStyle();
            go.AddComponent<DebugSetFrameRate>();
            go.AddComponent<DebugInputManager>();
            go.SetActive(true);
        }

        // ----- parts -----

        /// <summary>A UI object under the parent, active in itself: it wakes with its root.</summary>
        private static GameObject Ui(string name, Transform parent)
        {
            // The object is created inactive and activated after its RectTransform is added.
            // Placed under an inactive root, it stays off in the hierarchy until the root is
            // activated.
            GameObject go = Engine.Inactive(name, parent);
            go.AddComponent<RectTransform>();
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// The Animator and CanvasGroup are added before the slide component. menuType is the
        /// CalledMenu value that buttons use to reach this slide.
        /// </summary>
        private static T Slide<T>(string name, CalledMenu type, Transform parent) where T : MenuSlide
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Animator>();
            go.AddComponent<CanvasGroup>();
            T slide = go.AddComponent<T>();
            slide.menuType = type;
            return slide;
        }

        /// <summary>The buttons under a slide are its hardware input handlers (they react while it shows).</summary>
        private static void Handlers(MenuSlide slide)
        {
            var list = new List<InputHandler_HardwareButton>();
            foreach (InputHandler_HardwareButton h in slide.gameObject.GetComponentsInChildren<InputHandler_HardwareButton>(true))
            {
                Transform t = h.transform;
                // The walk starts at the handler and climbs to the first object carrying a
                // MenuSlide. It always stops at the latest at the slide itself, since every
                // handler searched lies under it.
                while (t.GetComponent<MenuSlide>() == null) { t = t.parent; }
                // For example, a wheel's Play button under LevelSelect/Bundles/Wheel1/Wheel1Nav
                // reaches the LevelSelect slide first, so only that slide lists it.
                if (t.GetComponent<MenuSlide>() == slide) { list.Add(h); }
            }
            slide.hardwareInputHandlers = list.ToArray();
        }

        /// <summary>A button: its image, its selectable and its handler.</summary>
        private static T Button<T>(string name, Transform parent) where T : InputHandler_HardwareButton
        {
            // Every button gets an Image and a Selectable before its handler, and only the handler
            // is returned. Callers fetch the other two with GetComponent.
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            go.AddComponent<Selectable>();
            return go.AddComponent<T>();
        }

        private static T MenuCall<T>(string name, Transform parent, CalledMenu menu, bool isBack) where T : EventHandler_MenuCall
        {
            T call = Button<T>(name, parent);
            call.calledMenu = menu;
            call.isBack = isBack;
            return call;
        }

        /// <summary>
        /// Shortcut for a plain menu call with no handler subclass.
        /// </summary>
        private static EventHandler_MenuCall MenuCall(string name, Transform parent, CalledMenu menu, bool isBack)
        {
            return MenuCall<EventHandler_MenuCall>(name, parent, menu, isBack);
        }

        private static Text Label(string name, Transform parent, string text)
        {
            Text label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static void Localized(string name, Transform parent, string eng, string ger, string fra, string esp, string ita)
        {
            // The label first shows the English text, and the localizer gets all five texts.
            TextLocalizer localizer = Label(name, parent, eng).gameObject.AddComponent<TextLocalizer>();
            localizer.eng = eng;
            localizer.ger = ger;
            localizer.fra = fra;
            localizer.esp = esp;
            localizer.ita = ita;
        }

        private static T Find<T>(Component root, string name)
        {
            // The search includes the root and inactive children in hierarchy order, and the first
            // matching name wins. The result is null (default) when no object has that name, or
            // when the match lacks a T.
            foreach (Transform t in root.gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name) { return t.GetComponent<T>(); }
            }
            return default(T);
        }

        private static Sprite[] Sprites(params string[] names)
        {
            var sprites = new Sprite[names.Length];
            // The sprites carry only their names.
            for (int i = 0; i < names.Length; i++) { sprites[i] = new Sprite { name = names[i] }; }
            return sprites;
        }

        /// <summary>Digit sprites "0".."9" (repeated to fill the count) and last "blank", an empty place.</summary>
        private static Sprite[] Digits(int count)
        {
            var names = new string[count];
            // The last entry is always "blank"; the others cycle 0 to 9. Count 11 gives "0" to "9"
            // and then "blank". Count 21 gives "0" to "9" twice and then "blank", with i = 10
            // giving "0" again.
            for (int i = 0; i < count; i++) { names[i] = i == count - 1 ? "blank" : (i % 10).ToString(); }
            return Sprites(names);
        }

        /// <summary>A four-digit counter; its digit images are NAME1000, NAME0100, NAME0010, NAME0001.</summary>
        private static UtilitySpriteCounter Counter(string name, Transform parent)
        {
            // Each counter gets 11 digit sprites, "0" to "9" plus "blank", and four digit images
            // under it, ordered from thousands to ones.
            UtilitySpriteCounter counter = Ui(name, parent).AddComponent<UtilitySpriteCounter>();
            counter.digits = Digits(11);
            counter.digit1000 = Ui(name + "1000", counter.transform).AddComponent<Image>();
            counter.digit0100 = Ui(name + "0100", counter.transform).AddComponent<Image>();
            counter.digit0010 = Ui(name + "0010", counter.transform).AddComponent<Image>();
            counter.digit0001 = Ui(name + "0001", counter.transform).AddComponent<Image>();
            return counter;
        }
    }
}

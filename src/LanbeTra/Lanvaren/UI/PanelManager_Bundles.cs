/*
 * Drives a level-select menu in which several wheels sit side by side in a horizontally scrolling
 * panel. iTween moves scrollAnchor one wheel width at a time, and Update copies its x onto the
 * panel while cross-fading star groups between the previous and current wheel. Every focus change
 * goes through PFocusOnWheel, which compares the requested index with _currentWheelIndex to pick
 * zoom out, scroll left or right, or zoom in (optionally buying the wheel). Most state is static,
 * so the focused wheel and block flags outlive a rebuild of this panel, and HandleDataInit
 * rebuilds images and focus from GameProgressData in a fixed order. Input is gated by
 * BlockBundleNavigationInput, and each tween, coroutine or wheel turn ends by unblocking it, which
 * reselects the focused control.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

  namespace LanbeTra.Lanvaren.UI {
  public class PanelManager_Bundles : MonoBehaviour {
    public enum MenuState { Hidden, ChooseWheel, TurnWheel, GoToLevel, InterruptLevel, CompleteLevel }

    private const float ASPECT_RATIO_STD = 1.777777778f;
    private const float SCREEN_W_STD = 1920;
    private const float SCREEN_H_STD = 1080;

    /// <summary>
    /// none deselects every selector, selected lights only the focused wheel's selector, all lights
    /// every selector; SetSelector applies these.
    /// </summary>
    private enum SelectorHighlight { none, selected, all }

    /// <summary>
    /// Set in Awake; the static FocusOnWheel and FinalizeShiftTween reach the panel through it, so
    /// the most recently awoken panel receives those calls.
    /// </summary>
    private static PanelManager_Bundles _instance;
    public UtilitySpriteCounter currencySpriteCounter;
    public MenuSlideZoom zoomMenuSlide;

    public CanvasGroup menuGroup;

    public float spacingPercent = 0.02f;
    public GameObject scrollAnchor;
    public RectTransform[] wheelsPos;
    public PanelManager_Wheel[] wheelManagers;
    public CanvasGroup[] wheelNavGroups;
    public Image[] lockedWheelImages;
    public Image[] unlockedLevelImages;
    public Image[] starLevelImages;
    public Sprite[] starSprites;
    public CanvasGroup[] starCanvasGroups;

    public SlideInputHelper slideInput;
    public Selectable backSelectable;
    public EventHandler_BundlesBack backHandler;
    public Selectable[] wheelSelectables;
    public Selectable[] levelSelectables;
    public Selectable[] wheelLockedSelectables;
    public Image[] selectorImages;

    public float tweenSpeed = 1f;
    public float tweenDelay = 0.1f;
    public iTween.EaseType tweenEase = iTween.EaseType.easeInOutSine;
    private Hashtable tweenLeftHT = new Hashtable();
    private Hashtable tweenRightHT = new Hashtable();
    public Color selectedColor;
    public Color deselectedColor;

    private RectTransform _panel_trans;
    private float _scaledScreenWidth;
    private float _wheelDistance; // NOTE: each wheel distance apart from center of viewing area that each wheel is
    /// <summary>
    /// Static, so it survives the panel being destroyed and rebuilt: only the very first Awake
    /// leaves navigation open, and each later panel starts with bundle navigation blocked.
    /// </summary>
    private static bool _gameStart = true;
    /// <summary>
    /// One-based level whose unlocked image is held hidden after a level completion; zero means
    /// none pending. FinalizeWheelTurn or FinalizeShiftTween reveals it and resets it to zero.
    /// </summary>
    private static int _justUnlockedLevel;
    private static int _currentWheelIndex; // NOTE: values between 0 and 2 inclusive
    /// <summary>
    /// Wheel focused before the latest change; the star fade in Update and WaitForUnlockComplete
    /// read it.
    /// </summary>
    private static int _lastWheelIndex;
    private static bool _fadeStars;
    private static bool _isZoomedIn;
    /// <summary>
    /// True while the back button holds selection; SwitchWithBack toggles it and every
    /// BlockBundleNavigationInput call clears it.
    /// </summary>
    private static bool _selectedBack;

    private static MenuState _state;
    /// <summary>
    /// While set, OnControllerLeft and OnControllerRight ignore input.
    /// </summary>
    private static bool _isBlocked;

    private bool debug_Bundles = false;


    public static PanelManager_Bundles Instance {
      get { return _instance; }
    }

    public static MenuState State {
      get { return _state; }
      set { _state = value; }
    }
    public static bool IsBlocked { get { return _isBlocked; } }


    /// <summary>
    /// Handlers registered here are removed pairwise in OnDestroy; up and down both route to
    /// SwitchWithBack, so either one toggles between the back button and the wheels.
    /// </summary>
    public void Awake () {
      _instance = this;
      _panel_trans = GetComponent<RectTransform>();
      GameProgressData.RegisterForDataGuiInitEvent(HandleDataInit);

      slideInput.RegisterForLeftInputEvent(OnControllerLeft);
      slideInput.RegisterForRightInputEvent(OnControllerRight);
      slideInput.RegisterForUpInputEvent(SwitchWithBack);
      slideInput.RegisterForDownInputEvent(SwitchWithBack);
      slideInput.RegisterForCancelInputEvent(GoBack);
      slideInput.RegisterForControllerConnectEvent(OnControllerConnect);

      OrganizeLayout();

      if (!_gameStart) {
        BlockBundleNavigationInput(true);
      } else {
        _gameStart = false;
      }
    }
    public void OnDestroy () {
      GameProgressData.UnregisterFromDataGuiInitEvent(HandleDataInit);
      slideInput.UnregisterFromLeftInputEvent(OnControllerLeft);
      slideInput.UnregisterFromRightInputEvent(OnControllerRight);
      slideInput.UnregisterFromUpInputEvent(SwitchWithBack);
      slideInput.UnregisterFromDownInputEvent(SwitchWithBack);
      slideInput.UnregisterFromCancelInputEvent(GoBack);
      slideInput.UnregisterFromControllerConnectEvent(OnControllerConnect);
    }


    public void Update () {
      // The panel follows the tweened anchor, so an anchor x of −960 shows the second wheel, whose
      // layout x is 960.
      _panel_trans.anchoredPosition = new Vector2(scrollAnchor.transform.position.x, _panel_trans.anchoredPosition.y);

      // Cross-fade at 2 alpha per second, about half a second: the new wheel's stars rise from 0
      // while the old ones fall from 1, and once the old group reaches 0 both are snapped to their
      // end values and the fade stops.
      if (_fadeStars) {
        starCanvasGroups[_currentWheelIndex].alpha += 2f * Time.deltaTime;
        starCanvasGroups[_lastWheelIndex].alpha -= 2f * Time.deltaTime;
        if (starCanvasGroups[_lastWheelIndex].alpha <= 0) {
          starCanvasGroups[_lastWheelIndex].alpha = 0;
          starCanvasGroups[_currentWheelIndex].alpha = 1;
          _fadeStars = false;
        }
      }
    }


    // ----- HELPER FUNCTIONS -----
    private void OrganizeLayout () {
      // Layout uses a fixed 1920 by 1080 reference, not the real screen. Worked numbers: wheel
      // distance 960; spacing ratio 0.02 × 0.7778 ≈ 0.01556; spacing ≈ 29.9 units; wheel width and
      // height 960 − 59.7 ≈ 900.3. Wheels sit at x = 0, 960, 1920 and so on.
      float asepctRatio = ASPECT_RATIO_STD;
      float screenWidth = SCREEN_W_STD;

      _scaledScreenWidth = screenWidth;
      _wheelDistance = screenWidth/2;
      float spacingRatio = spacingPercent * (asepctRatio - 1);
      float spacingUnits = screenWidth * spacingRatio;
      float wheelWidth = screenWidth/2 - (spacingUnits * 2);
      float wheelHeight = wheelWidth;
      for (int i = 0; i < wheelsPos.Length; ++i) {
        wheelsPos[i].anchoredPosition = new Vector2 (_wheelDistance * i, wheelsPos[i].anchoredPosition.y);
        wheelsPos[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, wheelWidth);
        wheelsPos[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, wheelHeight);
      }

      SetUpScrollTweenAnimation(screenWidth);
    }
    /// <summary>
    /// Builds the two reusable MoveBy argument tables, so it must run after _wheelDistance is set.
    /// Left (to a lower index) moves the anchor by +_wheelDistance and right by −_wheelDistance,
    /// matching InitWheelFocus, which puts wheel i at anchor x = i × −_wheelDistance. On completion
    /// iTween calls FinalizeShiftTween by name on this object, which reopens navigation after a
    /// scroll.
    /// </summary>
    private void SetUpScrollTweenAnimation (float scaledScreenWidth) {
      tweenLeftHT.Clear();
      tweenLeftHT.Add("name", "scrollBundlesLeft");
      tweenLeftHT.Add("x", _wheelDistance);
      tweenLeftHT.Add("time", tweenSpeed);
      tweenLeftHT.Add("delay", tweenDelay);
      tweenLeftHT.Add("easetype", tweenEase);
      tweenLeftHT.Add("oncomplete", "FinalizeShiftTween");
      tweenLeftHT.Add("oncompletetarget", gameObject);


      tweenRightHT.Clear();
      tweenRightHT.Add("name", "scrollBundlesRight");
      tweenRightHT.Add("x", -_wheelDistance);
      tweenRightHT.Add("time", tweenSpeed);
      tweenRightHT.Add("delay", tweenDelay);
      tweenRightHT.Add("easetype", tweenEase);
      tweenRightHT.Add("oncomplete", "FinalizeShiftTween");
      tweenRightHT.Add("oncompletetarget", gameObject);

      iTween.Init(gameObject);
    }

    /// <summary>
    /// Order matters here. SetLevelUnlockImages reads LevelManager.JustCompletedLevel before
    /// InitWheelFocus clears it; InitWheelFocus sets _currentWheelIndex, and the star counters and
    /// star visibility below read it.
    /// </summary>
    public void HandleDataInit (bool leavingLevel) {
      SetLevelUnlockImages(leavingLevel);
      InitWheelFocus(leavingLevel);
      SetStarCounters();
      SetStarWheelVisibility();
      SetWheelLockedImages();
      SetCurrency();
    }

    // ----- Main Function Calls -----
    public static void FocusOnWheel (int wheelIndex, bool unlock, bool autoFocus) {
      _instance.PFocusOnWheel(wheelIndex, unlock, autoFocus);
    }
    private void PFocusOnWheel (int wheelIndex, bool unlock, bool autoFocus) {
      if (menuGroup.interactable || autoFocus) {
        int wheelIndexHumanValue = wheelIndex + 1;

        if (debug_Bundles) {
          Debug.Log("Focus on Wheel: " + (wheelIndexHumanValue));
          Debug.Log("Wheel " + (wheelIndexHumanValue) + " Unlockable: " + GameProgressData.GetWheelUnlockableState(wheelIndexHumanValue));
        }

        // Index 0 and −1 always pass; higher wheels need GameProgressData to report their
        // one-based number as unlockable, otherwise only the denial sound plays.
        if (wheelIndex <= 0 || GameProgressData.GetWheelUnlockableState(wheelIndexHumanValue)) {
          FocusMode focusMode = FocusMode.None;
          // Example: focused on wheel 1, a request for 0 scrolls Left, 2 scrolls Right and 1 zooms
          // in.
          if (wheelIndex == -1) focusMode = FocusMode.ZoomOut;
          else if (wheelIndex == _currentWheelIndex) focusMode = FocusMode.ZoomIn;
          else if (wheelIndex < _currentWheelIndex) focusMode = FocusMode.Left;
          else if (wheelIndex > _currentWheelIndex) focusMode = FocusMode.Right;

          if (debug_Bundles) {
            Debug.Log("Bundle Focus Mode: " + (focusMode));
          }

          // −1 leaves both indices unchanged; on ZoomIn both become the same index, which
          // WaitForUnlockComplete relies on.
          if (wheelIndex >= 0) {
            _lastWheelIndex = _currentWheelIndex;
            _currentWheelIndex = wheelIndex;
          }

          switch (focusMode) {
            case FocusMode.ZoomOut :
              _state = MenuState.ChooseWheel;
              zoomMenuSlide.Zoom(ZoomDirection.Out);
              // −1 closes every wheel's navigation group; bundle navigation reopens one second
              // later.
              BlockWheelNavigationInput(-1, true);
              BlockBundleNavigationInput(true);
              StartCoroutine(DelayedBundleNavigationUnblock());
              break;
            case FocusMode.Left :
              AudioManager.PlaySound(AudioClipsGUI.changeBundle);
              BlockBundleNavigationInput(true);
              // Shows the old wheel's stars so Update can fade them out toward the new wheel.
              SwitchStarWheelVisibility();
              iTween.MoveBy(scrollAnchor, tweenLeftHT);
              break;
            case FocusMode.Right :
              AudioManager.PlaySound(AudioClipsGUI.changeBundle);
              BlockBundleNavigationInput(true);
              SwitchStarWheelVisibility();
              iTween.MoveBy(scrollAnchor, tweenRightHT);
              break;
            case FocusMode.ZoomIn :
              if (debug_Bundles) {
                Debug.Log("Wheel " + (wheelIndexHumanValue) + " Locked; " + unlock);
              }
              if (unlock) {
                if ((GameProgressData.TryToUnlockWheel(wheelIndexHumanValue))) { // unlock condition
                  if (debug_Bundles) {
                    Debug.Log("Now Unlocked Wheel " + wheelIndexHumanValue + " !!!");
                  }
                  _state = MenuState.TurnWheel;
                  AudioManager.PlaySound(AudioClipsGUI.cashRegister);
                  BlockBundleNavigationInput(true);
                  SetCurrency();
                  // Navigation stays blocked until the coroutine finishes two seconds later.
                  StartCoroutine(WaitForUnlockComplete(wheelIndex));
                  zoomMenuSlide.Unlock(true);
                } else {
                  AudioManager.PlaySound(AudioClipsGUI.denialSound);
                  zoomMenuSlide.Unlock(false);
                }
              } else {
                _state = MenuState.TurnWheel;
                AudioManager.PlaySound(AudioClipsGUI.buttonConfirm);
                BlockBundleNavigationInput(true);
                // Bundle and wheel navigation reopen half a second later, giving the zoom time to
                // start.
                StartCoroutine(DelayedWheelNavigationUnblock(wheelIndex));
                zoomMenuSlide.Zoom(ZoomDirection.In);
                levelSelectables[wheelIndex].Select();
              }
              break;
          }
        } else {
          AudioManager.PlaySound(AudioClipsGUI.denialSound);
        }
      }
    }
    /// <summary>
    /// _lastWheelIndex equals wheelIndex here because ZoomIn set both, so the lock image of the
    /// one-based wheel just bought is hidden; progress is saved before input reopens.
    /// </summary>
    private IEnumerator WaitForUnlockComplete (int wheelIndex) {
      yield return new WaitForSeconds(2f);

      SetLockedImageForWheel(_lastWheelIndex+1, false);
      AudioManager.PlaySound(AudioClipsGUI.levelEnd_Collectible_Big);
      GameProgressData.SaveDataToFile();

      BlockBundleNavigationInput(false);
      BlockWheelNavigationInput(wheelIndex, false);
      levelSelectables[wheelIndex].Select();
    }
    /// <summary>
    /// Rewinds every wheel to section 1 and reruns focus setup as if not returning from a level.
    /// </summary>
    public void Reset () {
      ResetWheels();
      InitWheelFocus(false);
    }
    public void GoBack () {
    }


    // ----- Selector Functions -----
    private void SetSelector (SelectorHighlight highlight) {
      // Traced: none deselects every index; selected deselects all but _currentWheelIndex and
      // selects that one; all selects every index.
      for (int i = 0; i < selectorImages.Length; ++i) {
        if (highlight == SelectorHighlight.none || (_currentWheelIndex != i && highlight != SelectorHighlight.all)) {
          selectorImages[i].color = deselectedColor;
        } else if (_currentWheelIndex == i || highlight == SelectorHighlight.all) {
          selectorImages[i].color = selectedColor;
        }
      }
    }
    /// <summary>
    /// Restores UI selection for the current state; BlockBundleNavigationInput calls it each time
    /// navigation is unblocked.
    /// </summary>
    public void InitalSelect () {
      if (State == MenuState.ChooseWheel) {
        if (GameProgressData.GetWheelUnlockedState(_currentWheelIndex+1)) {
          if (debug_Bundles) {
            Debug.Log("Select Unlocked Wheel");
          }
          wheelSelectables[_currentWheelIndex].Select();
        } else {
          if (debug_Bundles) {
            Debug.Log("Select Bundle Lock");
          }
          // Locked-wheel selectables start at the second wheel, hence the −1 offset, in the same
          // way lockedWheelImages are indexed by wheel − 2.
          wheelLockedSelectables[_currentWheelIndex-1].Select();
        }
      } else if (State == MenuState.TurnWheel || State == MenuState.InterruptLevel || State == MenuState.CompleteLevel) {
        levelSelectables[_currentWheelIndex].Select();
      }

      // With a controller only the focused wheel's selector is lit; otherwise all are lit.
      if (slideInput.ControllerIsConnected) {
        SetSelector(SelectorHighlight.selected);
      } else {
        SetSelector(SelectorHighlight.all);
      }
    }

    public void SwitchWithBack () {
      if (!_selectedBack) {
        _selectedBack = true;
        backSelectable.Select();
        SetSelector(SelectorHighlight.none);
      } else {
        _selectedBack = false;
        // Returning from the back button reselects the wheel when choosing wheels, or the level
        // while turning one.
        if (State == MenuState.ChooseWheel) {
          wheelSelectables[_currentWheelIndex].Select();
        } else if (State == MenuState.TurnWheel || State == MenuState.InterruptLevel || State == MenuState.CompleteLevel) {
          levelSelectables[_currentWheelIndex].Select();
        }
        if (slideInput.ControllerIsConnected) {
          SetSelector(SelectorHighlight.selected);
        } else {
          SetSelector(SelectorHighlight.all);
        }
      }
    }


    // ----- Controller Functions -----
    public void OnControllerConnect (bool connected) {
      if (debug_Bundles) {
        Debug.Log("Handle OnController Connect");
      }
      // Same highlight rule as InitalSelect, applied as soon as a controller is connected or
      // removed.
      if (connected) {
        SetSelector(SelectorHighlight.selected);
      } else {
        SetSelector(SelectorHighlight.all);
      }
    }
    public void OnControllerLeft () {
      if (!_isBlocked) {
        if (debug_Bundles) {
          Debug.Log("Handle OnController Left");
        }
        if (State == MenuState.ChooseWheel) {
          int nextIndex = _currentWheelIndex - 1; // low value - 1
          if (nextIndex >= 0){                    // NOTE: Low value to be checked
            // The wheel number passed to GameProgressData is one-based; PFocusOnWheel reads the
            // flag only when zooming in on the focused wheel.
            bool isLocked = !GameProgressData.GetWheelUnlockedState(nextIndex+1);
            FocusOnWheel(nextIndex, isLocked, false);
          }
        } else if (State == MenuState.TurnWheel || State == MenuState.InterruptLevel || State == MenuState.CompleteLevel) {
          // A started turn blocks bundle navigation until the wheel's tween ends and
          // FinalizeWheelTurn unblocks it; a refused turn leaves navigation open.
          bool canSpin = wheelManagers[_currentWheelIndex].TurnWheel(WheelTurnDirection.Left, false);
          if (canSpin) {
            BlockBundleNavigationInput(true);
          }
        }
      }
    }
    public void OnControllerRight () {
      if (!_isBlocked) {
        if (debug_Bundles) {
          Debug.Log("Handle OnController Right");
        }
        if (State == MenuState.ChooseWheel) {
          int nextIndex = _currentWheelIndex + 1; // high value + 1
          // Stops at the last wheel; no wrap-around.
          if (nextIndex < wheelManagers.Length){  // NOTE: High value to be checked
            bool isLocked = !GameProgressData.GetWheelUnlockedState(nextIndex+1);
            FocusOnWheel(nextIndex, isLocked, false);
          }
        } else if (State == MenuState.TurnWheel || State == MenuState.InterruptLevel || State == MenuState.CompleteLevel) {
          bool canSpin = wheelManagers[_currentWheelIndex].TurnWheel(WheelTurnDirection.Right, false);
          if (canSpin) {
            BlockBundleNavigationInput(true);
          }
        }
      }
    }

    // ----- Image & Layout Functions -----
    private void SetCurrency () {
      currencySpriteCounter.SetCounter(GameProgressData.GamePoints);
    }

    /// <summary>
    /// Levels are one-based and image i − 1 belongs to level i. Level 1 is always shown, completed
    /// levels are shown, and a level whose predecessor is complete counts as unlocked. Example:
    /// levels 1 to 3 complete after a level was just completed, so level 4's image stays hidden and
    /// _justUnlockedLevel becomes 4 until a turn or scroll ends.
    /// </summary>
    private void SetLevelUnlockImages (bool leavingLevel) {
      for (int i = 1; i <= unlockedLevelImages.Length; ++i) {
        if (i == 1) {
          unlockedLevelImages[i-1].enabled = true;
        } else if (GameProgressData.GetLevelCompleteState(i)) {
          unlockedLevelImages[i-1].enabled = true;
        } else if (GameProgressData.GetLevelCompleteState(i-1)) { // unlocked
          if (!LevelManager.JustCompletedLevel) {
            unlockedLevelImages[i-1].enabled = true;
          } else {
            _justUnlockedLevel = i;
            unlockedLevelImages[i-1].enabled = false;
          }
        } else {
          unlockedLevelImages[i-1].enabled = false;
        }
      }
    }
    /// <summary>
    /// One-based level range of the focused wheel: with N levels per wheel, index 1 gives N + 1 to
    /// 2N. Every level's star image is refreshed, not only those in range.
    /// </summary>
    private void SetStarCounters () {

      int rangeMin = _currentWheelIndex * GameProgressData.LEVELS_PER_WHEEL + 1;
      int rangeMax = (_currentWheelIndex+1) * GameProgressData.LEVELS_PER_WHEEL;

      bool inVisibleRange = false;

      for (int i = 0; i < starLevelImages.Length; ++i) {
        int tempLevel = i + 1;
        if (tempLevel >= rangeMin && tempLevel <= rangeMax) {
          inVisibleRange = true;
        } else {
          inVisibleRange = false;
        }
        int starCount = GameProgressData.GetLevelStarsMax(tempLevel);
        SetStarSpriteForLevel (tempLevel, starCount, inVisibleRange);
      }
    }
    private void SetStarSpriteForLevel (int level, int starCount, bool inVisibleRange) {
      // NOTE : star count: 1-5
      if (starCount > 0) {
        // Zero stars hides the image; otherwise the sprite at starCount − 1 is used.
        starLevelImages[level-1].sprite = starSprites[starCount-1];
        starLevelImages[level-1].enabled = true;
      } else {
        starLevelImages[level-1].enabled = false;
      }
    }
    private void SetStarWheelVisibility () {
      for (int i = 0; i < starCanvasGroups.Length; ++i) {
        starCanvasGroups[i].alpha = 0;
      }
      // Only the focused wheel's stars are visible right away, with no fade.
      starCanvasGroups[_currentWheelIndex].alpha = 1;
    }
    private void SwitchStarWheelVisibility () {
      for (int i = 0; i < starCanvasGroups.Length; ++i) {
        starCanvasGroups[i].alpha = 0;
      }
      starCanvasGroups[_lastWheelIndex].alpha = 1;
      _fadeStars = true;
    }

    /// <summary>
    /// lockedWheelImages[i] belongs to one-based wheel i + 2, so the first wheel has no lock image.
    /// </summary>
    private void SetWheelLockedImages () {
      for (int i = 0; i < lockedWheelImages.Length; ++i) {
        SetLockedImageForWheel(i+2, !GameProgressData.GetWheelUnlockedState(i+2));
      }
    }
    private void SetLockedImageForWheel (int wheel, bool locked) {
      lockedWheelImages[wheel-2].enabled = locked;
    }


    // ----- Turn Wheel Functions -----
    private void InitWheelFocus (bool leavingLevel) {              // NOTE: initial highlighted wheel between 0 and 2 inclusive

      // Nothing changes unless a level has been selected (SelectedLevel above 0). SelectedWheel is
      // one-based, and the anchor is placed directly, without a tween, so wheel 3 lands at x = 2 ×
      // −960 = −1920.
      int selectedLevelForWheel = GameProgressData.SelectedLevel;
      if (selectedLevelForWheel > 0) {
        _currentWheelIndex = GameProgressData.SelectedWheel-1;
        scrollAnchor.transform.position = new Vector2(_currentWheelIndex * -_wheelDistance, scrollAnchor.transform.position.y);

        int wheelSectionForWheel = GameProgressData.SelectedWheelSection;
        wheelManagers[_currentWheelIndex].SetInstantWheelRotation(wheelSectionForWheel, selectedLevelForWheel);

        // All wheel groups close first. The focused one reopens only when returning from a level,
        // the game was not just finished, and no wheel was just perfected (−1 means none).
        BlockWheelNavigationInput(-1, true);
        if (leavingLevel && !LevelManager.JustCompletedGame && LevelManager.JustPerfectedWheel == -1) {
          BlockWheelNavigationInput(_currentWheelIndex, false);
          if (LevelManager.JustCompletedLevel) {
            BlockBundleNavigationInput(true);
            StartCoroutine(DelayedCompleteLevelWheelTurn());
            // Cleared after SetLevelUnlockImages has read it, so a later data init does not hold
            // the reveal back again.
            LevelManager.JustCompletedLevel = false;
          }
        }
      }
    }
    private void ResetWheels () {
      foreach (PanelManager_Wheel wheelManager in wheelManagers) {
        wheelManager.SetInstantWheelRotation(1, 1);
      }
    }

    /// <summary>
    /// After 1.5 seconds the wheel turns right as a level-complete turn. A false return, when the
    /// level was the last on the wheel or the next one is still locked, zooms out to the wheel
    /// choice instead; autoFocus lets this run while input is blocked.
    /// </summary>
    private IEnumerator DelayedCompleteLevelWheelTurn () {
      yield return new WaitForSeconds(1.5f);
      bool endOfWheel = !wheelManagers[_currentWheelIndex].TurnWheel(WheelTurnDirection.Right, true);
      if (debug_Bundles) {
        Debug.Log("End Of Wheel: " + endOfWheel);
      }
      if (endOfWheel) {
        FocusOnWheel(-1, false, true);
      }
    }


    // ----- Completion Tween Functions -----
    private void FinalizeShiftTween () {
      SetStarCounters();
      if (_justUnlockedLevel > 0) {
        _instance.unlockedLevelImages[_justUnlockedLevel-1].enabled = true;
        _justUnlockedLevel = 0;
      }
      BlockBundleNavigationInput(false);
    }
    /// <summary>
    /// Runs when a wheel turn ends: a pending unlocked level is revealed with a sound and becomes
    /// the selected level.
    /// </summary>
    public void FinalizeWheelTurn () {
      if (_justUnlockedLevel > 0) {
        AudioManager.PlaySound(AudioClipsGUI.levelEnd_Collectible_Big);
        unlockedLevelImages[_justUnlockedLevel-1].enabled = true;
        GameProgressData.SetSelectedLevel(_justUnlockedLevel);
        _justUnlockedLevel = 0;
      }
      BlockBundleNavigationInput(false);
    }


    // ----- Control Blocking Functions -----
    private IEnumerator DelayedWheelNavigationUnblock (int wheelIndex) {
      yield return new WaitForSeconds(0.5f);
      BlockWheelNavigationInput(wheelIndex, false);
      BlockBundleNavigationInput(false);
    }
    /// <summary>
    /// −1 acts on all wheel groups; any other value acts on the focused wheel's group, whatever
    /// index is passed.
    /// </summary>
    public void BlockWheelNavigationInput (int wheelIndex, bool blockInput) {
      if (wheelIndex == -1) {
        foreach (CanvasGroup tempCanvasGroup in wheelNavGroups) {
          tempCanvasGroup.interactable = !blockInput;
          tempCanvasGroup.blocksRaycasts = !blockInput;
        }
      } else {
        wheelNavGroups[_currentWheelIndex].interactable = !blockInput;
        wheelNavGroups[_currentWheelIndex].blocksRaycasts = !blockInput;
      }
    }
    private IEnumerator DelayedBundleNavigationUnblock () {
      yield return new WaitForSeconds(1f);
      BlockBundleNavigationInput(false);
    }
    /// <summary>
    /// Single switch for the panel's input: the flag, menu group, zoom slide, input scanning and
    /// back handler all follow blockInput. Unblocking also resets the back selection and calls
    /// InitalSelect, so controller focus lands on the focused wheel or level.
    /// </summary>
    public void BlockBundleNavigationInput (bool blockInput) {

      if (debug_Bundles) {
        Debug.Log("Block Bundle Input: " + blockInput);
      }

      if (blockInput) {
        _isBlocked = blockInput;
      } else {
        _isBlocked = blockInput;
      }
        menuGroup.interactable = !blockInput;
        menuGroup.blocksRaycasts = !blockInput;
        zoomMenuSlide.BlockInput(blockInput);
        _selectedBack = false;
        if (!blockInput) {
          InitalSelect();
        }

      slideInput.ActivateInputScan(!blockInput);
      backHandler.blocked = blockInput;
    }
  }
}

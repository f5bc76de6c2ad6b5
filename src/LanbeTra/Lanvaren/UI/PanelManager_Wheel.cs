/*
 * Runs one level wheel. Its one-based level range comes from wheelIndex, and TurnWheel steps the
 * selected level one section at a time while rotating turnAnchor with iTween. Update copies the
 * anchor's rotation onto the visible wheel. A turn disables the navigation group until the tween's
 * callback, FinalizeTween, reopens it and tells the bundles panel. LoadLevel fades out the menu
 * and loads the selected level after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

  namespace LanbeTra.Lanvaren.UI {
  public class PanelManager_Wheel : MonoBehaviour {

    public int wheelIndex;

    public GameObject turnAnchor;
    public RectTransform wheelRot;
    public Image wheelImage;

    public float tweenSpeed = 1f;
    public float tweenDelay = 0.1f;
    public iTween.EaseType tweenEase = iTween.EaseType.easeInOutSine;
    private Hashtable tweenLeftHT = new Hashtable();
    private Hashtable tweenRightHT = new Hashtable();

    private CanvasGroup _nav_group;
    private int _selectedLevel;
    private int _minLevel;
    private int _maxLevel;


    public void Awake () {
      _nav_group = GetComponent<CanvasGroup>();
      // Zero-based wheelIndex to one-based levels: with N levels per wheel, index 2 covers 2N + 1
      // to 3N.
      _minLevel = wheelIndex*GameProgressData.LEVELS_PER_WHEEL + 1;
      _maxLevel = wheelIndex*GameProgressData.LEVELS_PER_WHEEL + GameProgressData.LEVELS_PER_WHEEL;
      _selectedLevel = _minLevel;

      SetUpTurnTweenAnimation();
    }

    public void Update () {
      wheelRot.localRotation = turnAnchor.transform.localRotation;
    }

    private void SetUpTurnTweenAnimation () {
      tweenLeftHT.Clear();
      tweenLeftHT.Add("name", "turnWheelLeft");
      // iTween RotateBy amounts are fractions of a full turn, so ±0.125 is 45 degrees, one
      // section, matching the 45 degrees per section in SetInstantWheelRotation.
      tweenLeftHT.Add("z", -0.125f);
      tweenLeftHT.Add("time", tweenSpeed);
      tweenLeftHT.Add("delay", tweenDelay);
      tweenLeftHT.Add("easetype", tweenEase);
      tweenLeftHT.Add("oncomplete", "FinalizeTween");
      tweenLeftHT.Add("oncompletetarget", gameObject);

      tweenRightHT.Clear();
      tweenRightHT.Add("name", "turnWhhelRight");
      tweenRightHT.Add("z", 0.125f);
      tweenRightHT.Add("time", tweenSpeed);
      tweenRightHT.Add("delay", tweenDelay);
      tweenRightHT.Add("easetype", tweenEase);
      tweenRightHT.Add("oncomplete", "FinalizeTween");
      tweenRightHT.Add("oncompletetarget", gameObject);

      iTween.Init(gameObject);
    }

    public void LoadLevel () {
      // Closing the group stops further turns while the level loads.
      _nav_group.interactable = false;
      AudioManager.Instance.PlayBackgroundSound(AudioManager.AudioClipsBG.none);
      MenuManager.FadeOutLevelSelect();
      StartCoroutine(DelayedLevelLoad());
    }
    private IEnumerator DelayedLevelLoad () {
      yield return new WaitForSeconds(1.5f);
      LevelManager.LoadLevel(_selectedLevel);
    }

    public void SetInstantWheelRotation (int wheelSection, int selectedLevel) {
      _selectedLevel = selectedLevel;
      // Section 1 is 0 degrees and section 3 is 90 degrees.
      float angle = (wheelSection - 1) * 45;
      Quaternion newRotation = Quaternion.identity;
      newRotation.eulerAngles = new Vector3(0, 0, angle);
      turnAnchor.transform.rotation = newRotation;
    }


    /// <summary>
    /// Returns false only when a turn is refused. If the group is not interactable (a tween is
    /// running), nothing changes and true is returned.
    /// </summary>
    public bool TurnWheel (WheelTurnDirection turnDirection, bool onLevelComplete) {
      bool canTurn = true;
      int prevLevel = _selectedLevel;
      if (_nav_group.interactable) {
        switch (turnDirection) {
          case WheelTurnDirection.Left :
            // Stepping below the first level wraps to the last. The target must be level 1 or
            // follow a completed level, otherwise the old level is restored.
            _selectedLevel--;
            if (_selectedLevel < _minLevel) {
              _selectedLevel = _maxLevel;
            }
            if (_selectedLevel == 1 || GameProgressData.GetLevelCompleteState(_selectedLevel-1)) {
              AudioManager.PlaySound(AudioClipsGUI.nextLevel);
              iTween.RotateBy(turnAnchor, tweenLeftHT);
              _nav_group.interactable = false;
            } else {
              AudioManager.PlaySound(AudioClipsGUI.denialSound);
              _selectedLevel = prevLevel;
              canTurn = false;
            }
            break;
          case WheelTurnDirection.Right :
            // On a level-complete turn, a selected level that is a multiple of N is the wheel's
            // last, so the wheel stays put and the bundles panel zooms out.
            if (onLevelComplete && (_selectedLevel)%GameProgressData.LEVELS_PER_WHEEL == 0) {
              canTurn = false;
            } else {
              _selectedLevel++;
              if (_selectedLevel > _maxLevel) {
                _selectedLevel = _minLevel;
              }
              if (_selectedLevel == 1 || GameProgressData.GetLevelCompleteState(_selectedLevel-1)) {
                AudioManager.PlaySound(AudioClipsGUI.nextLevel);
                iTween.RotateBy(turnAnchor, tweenRightHT);
                _nav_group.interactable = false;
              } else {
                AudioManager.PlaySound(AudioClipsGUI.denialSound);
                _selectedLevel = prevLevel;
                canTurn = false;
              }
            }
            break;
        }
      }
      return canTurn;
    }
    /// <summary>
    /// iTween calls this by name when either turn tween ends.
    /// </summary>
    public void FinalizeTween () {
      _nav_group.interactable = true;
      PanelManager_Bundles.Instance.FinalizeWheelTurn();
    }
  }
}

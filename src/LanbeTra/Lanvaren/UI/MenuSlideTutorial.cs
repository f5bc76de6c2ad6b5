/*
 * Shows a timed tutorial slide for one game mode and switches its pictures and texts between touch
 * and controller versions. Awake stores the instance in a static field and subscribes to
 * controller plug events. It also reads from GameProgressData whether this mode's tutorial should
 * show and picks the input set for the current connection. SetActive chooses where the slide leads
 * before the base timer starts: to the Hud after the timer, or to Pause with the timer blocked.
 * The static input setters reach only the instance that last ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;

using Fabric.Answers;

using LanbeTra.ControlFreak;

namespace LanbeTra.Lanvaren.UI
{
	public class MenuSlideTutorial : MenuSlideTimed
	{
		public TutorialType tutorialType;
		/// <summary>
		/// Static, so every instance shares it and the last Awake decides its value.
		/// </summary>
		private static bool _showAtStart = true;
		public static bool ShowAtStart { get { return _showAtStart; } }
		public Toggle tutorialToggle;

		public TutorialInput tutorialInput;
		public float startGameDelay = 1;
		public Image[] imagesTouch;
		public Text[] textsTouch;
		public Image[] imagesController;
		public Text[] textsController;

		/// <summary>
		/// Overwritten by each Awake; while it is null, SetTutorialInput does nothing.
		/// </summary>
		static MenuSlideTutorial _instance;

		protected bool debug_Tutorial = false;

		public override void Awake()
		{
			_instance = this;

			//Register for switching between control devices
			ControllerManager.RegisterForControllerPlugEvent (SwitchTutorialInput);

			switch (tutorialType)
			{
				case TutorialType.Floater:
					// The global flag gates each mode: TutorialFloater true with TutorialGlobal
					// false gives false.
					_showAtStart = GameProgressData.TutorialFloater && GameProgressData.TutorialGlobal;
					break;
				case TutorialType.Hopter:
					_showAtStart = GameProgressData.TutorialHopter && GameProgressData.TutorialGlobal;
					break;
				case TutorialType.Jumper:
					_showAtStart = GameProgressData.TutorialJumper && GameProgressData.TutorialGlobal;
					break;
				case TutorialType.Runner:
					_showAtStart = GameProgressData.TutorialRunner && GameProgressData.TutorialGlobal;
					break;
				// Any other type leaves _showAtStart as an earlier Awake set it, or true at first.
				default:
					break;
			}
			
			tutorialToggle.isOn = _showAtStart;
			calledMenu = CalledMenu.Hud;
			
			// The input set is chosen from the current connection before the first plug event can
			// arrive.
			SwitchTutorialInput (ControlFreak.ControlFreak.GetControllerConnection ());
			base.Awake();
		}
		
		public void OnDestroy()
		{
			//Unregister from switching between control devices
			ControllerManager.UnregisterFromControllerPlugEvent (SwitchTutorialInput);
		}

		public override void SetActive(bool activate)
		{
			// This must run before base.SetActive, because that is where the blocked flag decides
			// whether the timer starts.
			if (TutorialManager.EnteredFromPause) 
			{
				calledMenu = CalledMenu.Pause;
				// Entered from pause, no timer runs, so the slide stays open until closed.
				BlockTimer(true);
			} 
			else 
			{
				calledMenu = CalledMenu.Hud;
				BlockTimer(false);		
			}

			base.SetActive(activate);
		}

		public void ToggleTutorial(bool on)
		{
			tutorialToggle.isOn = on;

			TutorialManager.ToogleTutorials(on, tutorialType);
		}
		
		public static void SwitchTutorialInput(bool controllerConnected)
		{
			// consoleOnlyNoTouch forces the controller set even when no controller is connected.
			if (controllerConnected || ControllerManager.Instance.consoleOnlyNoTouch) SetTutorialInput(TutorialInput.TutorialController); 
			else SetTutorialInput(TutorialInput.TutorialTouch);
		}
		
		public static void SetTutorialInput(TutorialInput input)
		{
			if (null != _instance)
			{
				_instance.PSetTutorialInput(input);
			}
		}

		private void PSetTutorialInput(TutorialInput input)
		{
			tutorialInput = input;
			
			//Change tutorial images (Touch or Controller InputImages)
			switch (input) 
			{
				// Each case hides the other set before showing its own; any other input value
				// changes only the field.
				case TutorialInput.TutorialTouch:
					foreach (Image img in imagesController) img.enabled = false;
					foreach (Image img in imagesTouch) img.enabled = true;
					
					foreach (Text txt in textsController) txt.enabled = false;
					foreach (Text txt in textsTouch) txt.enabled = true;
					
					break;
				case TutorialInput.TutorialController:
					foreach (Image img in imagesTouch) img.enabled = false;
					foreach (Image img in imagesController) img.enabled = true;
					
					foreach (Text txt in textsTouch) txt.enabled = false;
					foreach (Text txt in textsController) txt.enabled = true;
					
					break;
			}
		}
		
	}
}

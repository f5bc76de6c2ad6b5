/*
 * Switches UI input between a standalone controller module and a touch module as ControlFreak
 * reports controllers plugging in or out, telling controllerPlugEvent subscribers the new state.
 * On connection it fetches axis and button identifiers and writes them into the standalone module
 * once the flags allow. Axis navigation can be blocked after a selection; the block lifts when
 * player one's left stick returns near center or after axisSelectBlock seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using LanbeTra.ControlFreak;
using LanbeTra.Lanvaren;

namespace LanbeTra.Lanvaren.UI
{
	public class ControllerManager : MonoBehaviour
	{
		public bool consoleOnlyNoTouch = false;

		public bool continuousScan = true;
		public DeadzoneType deadzoneType = DeadzoneType.CircularMap;
		public float deadzone = 0.25f;
		public float triggerThreshold = 0.1f;
		/// <summary>
		/// Seconds after FlagAxisSelectionBlock(true) before a held stick unblocks the axes;
		/// flagged at t=10 with the default 0.8, the block lifts after t=10.8.
		/// </summary>
		public float axisSelectBlock = 0.8f;

		public StandaloneInputModule inputControllerModule;
		public TouchInputModule inputTouchModule;

		static private string _axisH = null;
		static private string _axisV;
		static private string _buttonConfirm;
		static private string _buttonCancel;

		static private bool _blockAxis = false;
		static private bool _controllerConnected = false;
		static private bool _buttonsAreSet = false;
		static private bool _axisAreSet = false;

		static private float _timeLastInput = 0;

		static private ControllerManager _instance;

		static public event ControllerPlugHandler controllerPlugEvent = null;


		static public void RegisterForControllerPlugEvent(ControllerPlugHandler handler) {controllerPlugEvent += handler;}
		static public void UnregisterFromControllerPlugEvent(ControllerPlugHandler handler) {controllerPlugEvent -= handler;}



		static public bool ControllerConnected
		{
			get {return _controllerConnected;}
		}

		static public bool ButtonsAreSet
		{
			get {return _buttonsAreSet;}
		}

		static public bool AxisAreSet
		{
			get {return _axisAreSet;}
		}

		static public ControllerManager Instance
		{
			get {return _instance;}
		}


		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			ControlFreak.ControlFreak.SetContinuousScanning(continuousScan);
			ControlFreak.ControlFreak.SetDeadzone(deadzoneType, deadzone);
			ControlFreak.ControlFreak.SetTriggerThreshold(triggerThreshold);
			ControlFreak.ControlFreak.UpdateControllers();

			// Start fires the event and sets the modules but not _controllerConnected, so with a
			// controller present the first Update fires the event again and fetches the
			// identifiers.
			if (!ControlFreak.ControlFreak.GetControllerConnection ()) {
				if (controllerPlugEvent != null)
					controllerPlugEvent (false);
				inputControllerModule.enabled = false;
				inputTouchModule.enabled = true;
			} else {
				if (controllerPlugEvent != null)
					controllerPlugEvent (true);
				inputControllerModule.enabled = true;
				inputTouchModule.enabled = false;
			}
		}

		void Update()
		{
			ControlFreak.ControlFreak.UpdateControllers();

			// Detect controller connection and disconnection
			if (!_controllerConnected)
			{
				if (ControlFreak.ControlFreak.GetControllerConnection())
				{
					if (controllerPlugEvent != null)
						controllerPlugEvent(true);
					inputControllerModule.enabled = true;
					inputTouchModule.enabled = false;

					// Identifiers are fetched only at connect time; SetAxisInput and
					// SetButtonInput apply them later in Update once the flags allow.
					_axisH = ControlFreak.ControlFreak.GetIdentifierAxisHorizontal();
					_axisV = ControlFreak.ControlFreak.GetIdentifierAxisVertical();
					_buttonConfirm = ControlFreak.ControlFreak.GetIdentifierButtonConfirm();
					_buttonCancel = ControlFreak.ControlFreak.GetIdentifierButtonCancel();

					_controllerConnected = true;
				}
			}
			else if (!ControlFreak.ControlFreak.GetControllerConnection())
			{

				if (controllerPlugEvent != null)
					controllerPlugEvent(false);
				inputControllerModule.enabled = false;
				inputTouchModule.enabled = true;

				_controllerConnected = false;

				// Clearing both flags makes the next connection reassign its identifiers.
				_axisAreSet = false;
				_buttonsAreSet = false;

			}
			
			if (_controllerConnected)
			{
				// Both stick axes below 0.2 count as centered and lift the block at once, whatever
				// the time.
				if (Mathf.Abs(ControlFreak.ControlFreak.GetAxis(ControllerAxis.LX, Player.P01)) < 0.2f && Mathf.Abs(ControlFreak.ControlFreak.GetAxis(ControllerAxis.LY, Player.P01)) < 0.2f)
					_blockAxis = false;
				else if (_blockAxis && (Time.time - (_timeLastInput ) > axisSelectBlock))
					_blockAxis = false;


				if ( !_axisAreSet && !_blockAxis )
					SetAxisInput();
				if (!_buttonsAreSet)
					SetButtonInput();
			}
			else
				_blockAxis = false;
		}


		/// <summary>
		/// Static methods here go through _instance, so Awake must have run. Unblocking while
		/// disconnected still takes the fake-axis branch.
		/// </summary>
		static public void BlockAxisInput(bool doBlock)
		{
			_blockAxis = doBlock;


			if (!doBlock && _controllerConnected)
				SetAxisInput();
			else
				SetFakeAxisInput();
		}

		static public void SetAxisInput()
		{
			_instance.inputControllerModule.horizontalAxis = _axisH;
			_instance.inputControllerModule.verticalAxis = _axisV;
			_axisAreSet = true;
		}

		/// <summary>
		/// Points the module at fixed axis names instead of the controller's and clears
		/// _axisAreSet, so Update restores the real axes once the block lifts.
		/// </summary>
		static public void SetFakeAxisInput()
		{
			_instance.inputControllerModule.horizontalAxis = "Joy9 Axis 1";
			_instance.inputControllerModule.verticalAxis = "Joy9 Axis 2";
			_axisAreSet = false;
		}

		static public void SetButtonInput()
		{
			_instance.inputControllerModule.submitButton = _buttonConfirm;
			_instance.inputControllerModule.cancelButton = _buttonCancel;
			_buttonsAreSet = true;
		}

		static public void FlagAxisSelectionBlock(bool flagged)
		{
			if (flagged)
			{
				_timeLastInput = Time.time;
				ControllerManager.BlockAxisInput(true);
			}
			else
				ControllerManager.BlockAxisInput(false);
		}
	}
}

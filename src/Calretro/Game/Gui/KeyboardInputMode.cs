/*
 * Drives uGUI menu navigation from the game's joypad and first keyboard controls, plus Escape and
 * Return. Each direction property has a lock that is set once a move event is handled in that
 * direction. The direction then reads false until the input is released, and reading the property
 * while released clears the lock, so a held direction moves the selection once. Process sends an
 * update-selected event, then a move, then submit or cancel, each only if the previous step did
 * not use its event. Start fetches both controls from the shared InputControl; before that only
 * Escape and Return register.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace Calretro.Game.Gui
{
	public class KeyboardInputMode : PointerInputModule
	{
		public bool allowActivationOnMobileDevice;
		/// <summary>
		/// Sets the move rate limit: nextAction = time + 1 / inputActionsPerSecond, so the default
		/// 10 gives 0.1 s.
		/// </summary>
		public float inputActionsPerSecond = 10f;
		public MenuManager menuManager;

		float nextAction;

		Inputs.PropertyControl controlJoy;
		Inputs.PropertyControl controlKey;

		/// <summary>
		/// Each axis is -1, 0 or 1; left beats right and up beats down. Reading it also runs the
		/// lock-clearing getters.
		/// </summary>
		private Vector2 RawMoveVector
		{
			get
			{
				Vector2 result = Vector2.zero;

				result.x =
					InputLeft ? -1f :
					InputRight ? 1f :
					0f;
				result.y =
					InputUp ? 1f :
					InputDown ? -1f :
					0f;
				return result;
			}
		}
		private bool InputCancel
		{
			get
			{
				return Input.GetKeyDown(KeyCode.Escape) || (controlJoy && controlJoy.IsBackPressDown) || (controlKey && controlKey.IsBackPressDown);
			}
		}
		private bool InputSubmit
		{
			get
			{
				return Input.GetKeyDown(KeyCode.Return) || (controlJoy && controlJoy.IsJumpPressDown) || (controlKey && controlKey.IsJumpPressDown);
			}
		}
		/// <summary>
		/// Set by SendMoveEventToSelectedObject after a handled left move; cleared by the getter
		/// once neither control points left.
		/// </summary>
		private bool _inputLeftLock;
		private bool InputLeft
		{
			get
			{
				if ((controlJoy && controlJoy.HorizontalDirection.x < 0f) || (controlKey && controlKey.HorizontalDirection.x < 0f))
				{
					return !_inputLeftLock;
				}
				else
				{
					_inputLeftLock = false;
					return false;
				}
			}
		}
		private bool _inputRightLock;
		private bool InputRight
		{
			get
			{
				if ((controlJoy && controlJoy.HorizontalDirection.x > 0f) || (controlKey && controlKey.HorizontalDirection.x > 0f))
				{
					return !_inputRightLock;
				}
				else
				{
					_inputRightLock = false;
					return false;
				}
			}
		}
		private bool _inputUpLock;
		private bool InputUp
		{
			get
			{
				if ((controlJoy && controlJoy.IsUp) || (controlKey && controlKey.IsUp))
				{
					return !_inputUpLock;
				}
				else
				{
					_inputUpLock = false;
					return false;
				}
			}
		}
		private bool _inputDownLock;
		private bool InputDown
		{
			get
			{
				if ((controlJoy && controlJoy.IsDown) || (controlKey && controlKey.IsDown))
				{
					return !_inputDownLock;
				}
				else
				{
					_inputDownLock = false;
					return false;
				}
			}
		}

		public override bool IsModuleSupported()
		{
			return this.allowActivationOnMobileDevice || !Application.isMobilePlatform;
		}
		/// <summary>
		/// See if we should actually process an input module, or skip due to lack of input.
		/// </summary>
		/// <remarks>
		/// This function exists as a workaround because many input modules should be running all the time, especially the
		/// TouchInputModule and StandaloneInputModule but they can't be since they eat events (causing other InputModules to not
		/// get those events).
		/// </remarks>
		public override bool ShouldActivateModule()
		{
			if (!base.ShouldActivateModule()) return false;

			// The non-short-circuit | evaluates every getter, so each released direction clears
			// its lock even when submit is already true.
			var shouldActivate = InputSubmit;
			shouldActivate |= InputCancel;
			shouldActivate |= InputLeft | InputRight;
			shouldActivate |= InputUp | InputDown;
			return shouldActivate;
		}

		public override void ActivateModule()
		{
			base.ActivateModule();

			GameObject sel = this.eventSystem.currentSelectedGameObject;
			if (null == sel)
				sel = this.eventSystem.firstSelectedGameObject;

			// Clearing and then re-setting the selection sends deselect and select events, so the
			// selected object refreshes on activation; with nothing selected,
			// firstSelectedGameObject is used.
			this.eventSystem.SetSelectedGameObject(null, this.GetBaseEventData());
			this.eventSystem.SetSelectedGameObject(sel, this.GetBaseEventData());
		}
		public override void DeactivateModule()
		{
			base.DeactivateModule();
			base.ClearSelection();
		}

		/// <summary>
		/// Process update, move and submit events.
		/// </summary>
		public override void Process()
		{
			bool usedSelectionChange = SendUpdateEventToSelectedObject();
			if (!usedSelectionChange)
				usedSelectionChange |= SendMoveEventToSelectedObject();
			if (!usedSelectionChange)
				SendSubmitEventToSelectedObject();
		}
		protected override void Start()
		{
			base.Start();
			controlJoy = Singleton.SingleDontDestroy<Inputs.InputControl>.instance.joypad;
			controlKey = Singleton.SingleDontDestroy<Inputs.InputControl>.instance.keyboardFirst;
		}

		/// <summary>
		/// Process submit keys.
		/// </summary>
		private bool SendSubmitEventToSelectedObject()
		{
			if (eventSystem.currentSelectedGameObject == null)
				return false;

			var data = GetBaseEventData();
			// Submit notifies menuManager of the selected button before the submit handler runs;
			// cancel calls menuManager.Back before the cancel handler. Both can fire in one frame,
			// and the result is whether the shared event data was used.
			if (InputSubmit && eventSystem != null && eventSystem.currentSelectedGameObject != null)
			{
				if (menuManager != null)
				{
					menuManager.SelectedButton(eventSystem.currentSelectedGameObject);
				}
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
			}
			if (InputCancel && eventSystem != null && eventSystem.currentSelectedGameObject != null)
			{
				if (menuManager != null)
				{
					menuManager.Back();
				}
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
			}
			return data.used;
		}

		private bool AllowMoveEventProcessing(float time)
		{
			// True when any unlocked direction is held, or once the rate-limit time has passed;
			// with no input held, the move vector is then zero and nothing is sent.
			bool allow = InputLeft | InputRight;
			allow |= InputUp | InputDown;
			allow |= (time > nextAction);
			return allow;
		}

		private bool SendMoveEventToSelectedObject()
		{
			float time = Time.unscaledTime;

			if (!AllowMoveEventProcessing(time))
				return false;

			Vector2 movement = this.RawMoveVector;
			// The raw components are -1, 0 or 1, so any pressed direction clears the 0.6 dead
			// zone; the base module derives moveDir from the vector.
			var axisEventData = this.GetAxisEventData(movement.x, movement.y, 0.6f);
			if (!Mathf.Approximately(axisEventData.moveVector.x, 0f)
				|| !Mathf.Approximately(axisEventData.moveVector.y, 0f))
			{
				// A lock is set only when some handler received the move event.
				if (ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler))
				{
					switch (axisEventData.moveDir)
					{
						case MoveDirection.Left: _inputLeftLock = true; break;
						case MoveDirection.Right: _inputRightLock = true; break;
						case MoveDirection.Up: _inputUpLock = true; break;
						case MoveDirection.Down: _inputDownLock = true; break;
					}
				}
			}

			// Pushed forward whether or not an event was sent.
			nextAction = time + 1f / inputActionsPerSecond;
			return axisEventData.used;
		}

		private bool ResetSelection()
		{
			var data = GetBaseEventData();

			eventSystem.SetSelectedGameObject(null, data);
			bool changedSelection = false;
			var toSelect = eventSystem.currentSelectedGameObject;
			changedSelection = true;

			eventSystem.SetSelectedGameObject(toSelect, data);
			return changedSelection;
		}

		private bool SendUpdateEventToSelectedObject()
		{
			if (eventSystem.currentSelectedGameObject == null)
				return false;
			BaseEventData data = GetBaseEventData();
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
			return data.used;
		}
	}
}

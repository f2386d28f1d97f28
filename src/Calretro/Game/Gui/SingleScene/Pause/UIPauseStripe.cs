/*
 * Runs a pause-menu stripe that cycles between Continue, Exit and an optional Reset using
 * horizontal input. It is driven by a States machine of iterator blocks: each block yields once
 * per frame, Update advances it, and a block hands over with state.SetState before breaking. The
 * flow waits for the parent's pause, idles on one option, and on a move animates an arrow for
 * timeOnChange seconds of unscaled time. It then waits for the move to be released. A or B act on
 * the current option through the parent UIPauseLevel or the UIPauseChoose yes/no dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.State;


namespace Calretro.Game.Gui.SingleScene.Pause
{
	public class UIPauseStripe : MonoBehaviour
	{
		public AudioSource audioClick;
		/// <summary>
		/// Scale applied to an arrow while switching options; 1.2 is 20% larger.
		/// </summary>
		public float sizeOnChange = 1.2f;
		public Color colorOnChange = Color.red;
		public float timeOnChange = 0.25f;

		GameObject txtContinue;
		GameObject txtExit;
		GameObject txtReset;
		GameObject buttonLeft;
		GameObject buttonRight;
		UnityEngine.UI.Image buttonLeftImg;
		UnityEngine.UI.Image buttonRightImg;
		UIPauseLevel parent;
		States state;

		Inputs.PropertyControl joy;
		Inputs.PropertyControl key;

		/// <summary>
		/// Taken from the left arrow image in Awake; both arrows return to this color.
		/// </summary>
		Color backupColor;

		UIPauseChoose chosse;

		/// <summary>
		/// Set by an idle block just before it switches to a change block, read there with .Value,
		/// and cleared to null afterwards.
		/// </summary>
		Vector2? msgDir;


		public bool isMovePress
		{
			get
			{
				return (null != joy && joy.IsMove) || (null != key && key.IsMove);
			}
		}
		public float isMovePressDirection
		{
			get
			{
				// Sums both controls' x values: joypad -1 plus keyboard +1 gives 0, so nothing
				// moves.
				return (null != joy ? joy.HorizontalDirection.x : 0f) + (null != key ? key.HorizontalDirection.x : 0f);
			}
		}
		public bool isPressA
		{
			get
			{
				// A is a jump press-down or Return; B is a shoot press-down or Escape.
				return (null != joy && joy.IsJumpPressDown) || Input.GetKeyDown(KeyCode.Return) || (null != key && key.IsJumpPressDown);
			}
		}
		public bool isPressB
		{
			get
			{
				return (null != joy && joy.IsShootPressDown) || Input.GetKeyDown(KeyCode.Escape) || (null != key && key.IsShootPressDown);
			}
		}

		/// <summary>
		/// Управление кнопкой
		/// </summary>
		public void OnShowArrowLeft(float size, Color color)
		{
			ButtonSizeAndColor(buttonLeft, buttonLeftImg, size, color);
		}
		public void OnShowArrowLeftNormal()
		{
			ButtonSizeAndColor(buttonLeft, buttonLeftImg, 1f, backupColor);
		}
		public void OnShowArrowRight(float size, Color color)
		{
			ButtonSizeAndColor(buttonRight, buttonRightImg, size, color);
		}
		public void OnShowArrowRightNormal()
		{
			ButtonSizeAndColor(buttonRight, buttonRightImg, 1f, backupColor);
		}
		/// <summary>
		/// Управление кнопкой стрелки при выборе
		/// </summary>
		void OnShowArrow(Vector2 dir)
		{
			// Any x that is not negative, zero included, picks the right arrow.
			if (dir.x < 0f)
			{
				OnShowArrowLeft(sizeOnChange, colorOnChange);
			}
			else
			{
				OnShowArrowRight(sizeOnChange, colorOnChange);
			}
		}
		void OnHideArrow(Vector2 dir)
		{
			if (dir.x < 0f)
			{
				OnShowArrowLeftNormal();
			}
			else
			{
				OnShowArrowRightNormal();
			}
		}

		public void Awake()
		{
			buttonLeft = transform.FindChild("L").gameObject;
			buttonRight = transform.FindChild("R").gameObject;
			buttonLeftImg = buttonLeft.GetComponent<UnityEngine.UI.Image>();
			buttonRightImg = buttonRight.GetComponent<UnityEngine.UI.Image>();
			backupColor = buttonLeftImg.color;
			txtContinue = transform.FindChild("continue").gameObject;
			txtExit = transform.FindChild("exit").gameObject;
			// Reset is optional; without it txtReset stays null and StIdleExit never moves right.
			var reset = transform.FindChild("reset");
			if (null != reset)
				txtReset = reset.gameObject;
			parent = transform.parent.GetComponent<UIPauseLevel>();
			chosse = transform.FindChild("Choose").GetComponent<UIPauseChoose>();
		}
		public void Start()
		{
			state = new States(StWaitForPause, false);
		}

		public void Update()
		{
			if (state)
				state.Update();
		}

		/// <summary>
		/// Изменение размера и цвета кнопочки
		/// </summary>
		void ButtonSizeAndColor(GameObject button, UnityEngine.UI.Image imgButton, float size, Color color)
		{
			button.transform.localScale = Vector3.one * size;
			imgButton.color = color;
		}

		#region State machine blocks
		IEnumerator<bool> StWaitForPause()
		{
			// The controls are fetched again each time the stripe returns to waiting.
			joy = Singleton.SingleDontDestroy<Inputs.InputControl>.instance.joypad;
			key = Singleton.SingleDontDestroy<Inputs.InputControl>.instance.keyboardFirst;

			txtContinue.SetActive(true);
			txtExit.SetActive(false);
			if (null != txtReset)
				txtReset.SetActive(false);
			do
				yield return true;
			while (!parent.isPauseOn);
			state.SetState(StIdleContinue);
		}

		IEnumerator<bool> StIdleContinue()
		{
			// Continue is the leftmost option, so only the right arrow shows.
			buttonLeft.SetActive(false);
			buttonRight.SetActive(true);
			for (; ; )
			{
				if (isMovePressDirection > 0f)
				{
					msgDir = Vector2.right;
					state.SetState(StChangeToExit);
					break;
				}
				else if (isPressA || isPressB)
				{
					state.SetState(StPressContinue);
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StIdleExit()
		{
			buttonLeft.SetActive(true);
			buttonRight.SetActive(true);
			for (; ; )
			{
				if (isMovePressDirection < 0f)
				{
					msgDir = Vector2.left;
					state.SetState(StChangeToContinue);
					break;
				}
				else if (isMovePressDirection > 0f && null != txtReset)
				{
					msgDir = Vector2.right;
					state.SetState(StChangeToReset);
					break;
				}
				else if (isPressA)
				{
					state.SetState(StPressExit);
					break;
				}
				else if (isPressB)
				{
					state.SetState(StPressContinue);
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StIdleReset()
		{
			buttonLeft.SetActive(true);
			buttonRight.SetActive(false);
			for (; ; )
			{
				if (isMovePressDirection < 0f)
				{
					msgDir = Vector2.left;
					state.SetState(StChangeToExit);
					break;
				}
				else if (isPressA)
				{
					state.SetState(StPressReset);
					break;
				}
				else if (isPressB)
				{
					state.SetState(StPressContinue);
					break;
				}
				yield return true;
			}
		}

		IEnumerator<bool> StChangeToContinue()
		{
			txtContinue.SetActive(true);
			txtExit.SetActive(false);
			if (null != txtReset)
				txtReset.SetActive(false);
			// Unscaled time keeps the highlight timing independent of Time.timeScale.
			float time = Time.unscaledTime + timeOnChange;
			OnShowArrow(msgDir.Value);
			do yield return true; while (Time.unscaledTime < time);
			OnHideArrow(msgDir.Value);
			// Waiting for release stops a held direction from skipping across several options.
			do
				yield return true;
			while (isMovePress);
			msgDir = null;
			state.SetState(StIdleContinue);
		}
		IEnumerator<bool> StChangeToExit()
		{
			txtExit.SetActive(true);
			txtContinue.SetActive(false);
			if (null != txtReset)
				txtReset.SetActive(false);
			float time = Time.unscaledTime + timeOnChange;
			OnShowArrow(msgDir.Value);
			do yield return true; while (Time.unscaledTime < time);
			OnHideArrow(msgDir.Value);
			do
				yield return true;
			while (isMovePress);
			msgDir = null;
			state.SetState(StIdleExit);
		}
		IEnumerator<bool> StChangeToReset()
		{
			if (null != txtReset)
				txtReset.SetActive(true);
			txtExit.SetActive(false);
			txtContinue.SetActive(false);
			float time = Time.unscaledTime + timeOnChange;
			OnShowArrow(msgDir.Value);
			do yield return true; while (Time.unscaledTime < time);
			OnHideArrow(msgDir.Value);
			do
				yield return true;
			while (isMovePress);
			msgDir = null;
			state.SetState(StIdleReset);
		}

		IEnumerator<bool> StPressContinue()
		{
			parent.OnShowContinue();
			do
				yield return true;
			while (!parent.isIdle);
			state.SetState(StWaitForPause);
		}
		IEnumerator<bool> StPressExit()
		{
			// Shows the yes/no dialog and polls its result each frame: yes goes to StGoExit, no
			// returns to StIdleExit, and the dialog is hidden after either.
			chosse.isShow = true;
			for (; ; )
			{
				if (chosse.usedResult == UIPauseChoose.UsedResult.yes)
				{
					state.SetState(StGoExit);
					break;
				}
				if (chosse.usedResult == UIPauseChoose.UsedResult.no)
				{
					state.SetState(StIdleExit);
					break;
				}
				yield return true;
			}
			chosse.isShow = false;
		}
		IEnumerator<bool> StGoExit()
		{
			// This block never leaves, so the stripe stays inert after handing off to the parent;
			// StPressReset does the same.
			parent.OnShowExit();
			for (; ; )
				yield return true;
		}
		IEnumerator<bool> StPressReset()
		{
			parent.OnShowRestore();
			for (; ; )
				yield return true;
		}
		#endregion
	}
}

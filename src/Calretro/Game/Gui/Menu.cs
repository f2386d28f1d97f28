/*
 * Opens and closes a menu panel through the Animator bool "IsOpen". Each frame, the panel's
 * CanvasGroup is made interactable and raycast-blocking only while layer 0 is in the "Open" state,
 * so it takes no input during transitions.
 */
using UnityEngine;

namespace Calretro.Game.Gui
{
	public class Menu : MonoBehaviour
	{
		private Animator animator;
		private CanvasGroup canvasGroup;

		public bool IsOpen
		{
			get { return animator.GetBool("IsOpen"); }
			set { animator.SetBool("IsOpen", value); }
		}
		public void Awake()
		{
			animator = GetComponent<Animator>();
			canvasGroup = GetComponent<CanvasGroup>();

			var rectTransform = GetComponent<RectTransform>();
			// Zero offsets put the panel's edges flush with its anchors.
			rectTransform.offsetMin = rectTransform.offsetMax = new Vector2(0, 0);
		}
		public void Update()
		{
			var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);

			var isOpen = animatorStateInfo.IsName("Open");

			canvasGroup.blocksRaycasts = canvasGroup.interactable = (isOpen == true);
		}
	}
}

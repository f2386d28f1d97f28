// Stand-in for the Unity engine's UI: selectables with automatic navigation, and buttons with their click event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}
}

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IMoveHandler
	{
		public bool interactable = true;

		/// <summary>Its own interactable, and no CanvasGroup above it with interactable off.</summary>
		public bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable) return false;
			}
			return interactable;
		}

		/// <summary>Moves the selection to the nearest interactable selectable in the event's direction.</summary>
		public virtual void OnMove(AxisEventData eventData)
		{
			Vector2 dir = eventData.moveDir == MoveDirection.Left ? Vector2.left : eventData.moveDir == MoveDirection.Right ? Vector2.right
				: eventData.moveDir == MoveDirection.Up ? Vector2.up : eventData.moveDir == MoveDirection.Down ? Vector2.down : Vector2.zero;
			Selectable best = null;
			float bestScore = 0f;
			foreach (var s in Object.FindObjectsOfType<Selectable>().Where(s => s != this && s.IsInteractable() && s.isActiveAndEnabled))
			{
				// Measures from this object's pivot to each candidate's pivot, while Unity
				// measures from the edge of this object's rect to the centre of the candidate's
				// rect.
				Vector2 to = s.transform.position - transform.position;
				float dot = Vector2.Dot(dir, to.normalized);
				if (dot <= 0f) continue;
				float score = dot / to.sqrMagnitude;
				if (score > bestScore)
				{
					bestScore = score;
					best = s;
				}
			}
			if (best != null) eventData.selectedObject = best.gameObject;
		}
	}

	public class Button : Selectable, ISubmitHandler
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick { get; set; }

		public Button() { onClick = new ButtonClickedEvent(); }

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
		}
	}
}

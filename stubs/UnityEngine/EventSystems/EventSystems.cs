// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the selected object, the input modules
// that the EventSystem activates and processes each frame, and the events that ExecuteEvents sends to handlers.
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class BaseEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

		public bool used { get; private set; }
		public void Use() { used = true; }

		public GameObject selectedObject
		{
			get { return eventSystem.currentSelectedGameObject; }
			set { eventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }
		public static EventFunction<IMoveHandler> moveHandler { get { return (h, d) => h.OnMove((AxisEventData)d); } }
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return (h, d) => h.OnUpdateSelected(d); } }

		/// <summary>Sends the event to the target's enabled handlers; true when it had one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
			foreach (var h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get; private set; }

		BaseInputModule currentModule;

		protected void OnEnable() { current = this; }

		/// <summary>
		/// Both overloads here only store the new object. Unity's EventSystem also returns early
		/// when the object is already selected, and otherwise sends OnDeselect to the old selection
		/// and OnSelect to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		/// <summary>Activates the first module that should activate, or processes the active one.</summary>
		protected void Update()
		{
			// Unity first calls UpdateModule on every input module each frame. This stub skips
			// that tick and only activates or processes one module.
			var modules = GetComponents<BaseInputModule>().Where(m => m.isActiveAndEnabled && m.IsModuleSupported()).ToList();
			var module = modules.FirstOrDefault(m => m.ShouldActivateModule()) ?? (currentModule == null ? modules.FirstOrDefault() : null);
			if (module != null && module != currentModule)
			{
				if (currentModule != null) currentModule.DeactivateModule();
				currentModule = module;
				module.ActivateModule();
			}
			else if (currentModule != null)
			{
				currentModule.Process();
			}
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public abstract void Process();

		protected virtual BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }

		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			var data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y), moveDir = MoveDirection.None };
			if (data.moveVector.sqrMagnitude >= moveDeadZone * moveDeadZone)
			{
				data.moveDir = System.Math.Abs(x) > System.Math.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left) : (y > 0 ? MoveDirection.Up : MoveDirection.Down);
			}
			return data;
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		protected void ClearSelection() { eventSystem.SetSelectedGameObject(null, GetBaseEventData()); }
	}
}

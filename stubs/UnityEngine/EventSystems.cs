// Stand-in for Unity's event system (UnityEngine.EventSystems), for running the game's scripts outside Unity.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Reduces selection and event dispatch to what the game's scripts need: EventSystem keeps the
	/// enabled systems and the selected object, and ExecuteEvents calls the select, deselect,
	/// submit and click handlers on a target's components.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		internal static readonly List<EventSystem> systems = new List<EventSystem>();

		public GameObject firstSelectedGameObject;
		[System.NonSerialized] private GameObject m_Selected;

		// The last enabled EventSystem; when there is none, one is made on a new "EventSystem" object.
		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				if (systems.Count == 0)
				{
					// Unity's current gives null when no system is enabled, but this stub makes a
					// new system here instead.
					EventSystem made = new GameObject("EventSystem").AddComponent<EventSystem>();
					if (!systems.Contains(made)) systems.Add(made);
				}
				return systems[systems.Count - 1];
			}
			set
			{
				systems.Remove(value);
				if (value != null) systems.Add(value);
			}
		}

		public GameObject currentSelectedGameObject => m_Selected != null ? m_Selected : null;

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == m_Selected) return;
			GameObject old = m_Selected;
			m_Selected = selected;
			if (old != null) ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
			if (selected != null) ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!systems.Contains(this)) systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		protected override void Start()
		{
			base.Start();
			if (m_Selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
		}
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		/// <summary>
		/// The event system argument is not kept, whereas Unity's BaseEventData stores it for its
		/// selectedObject and currentInputModule.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0 }
		public InputButton button;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, e) => h.OnSubmit(e);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, e) => h.OnSelect(e);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, e) => h.OnDeselect(e);

		// Calls the function on every active and enabled T component of the target; true if one handled it.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			int handled = 0;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T handler) || c is Behaviour b && !b.isActiveAndEnabled) continue;
				functor(handler, eventData);
				handled++;
			}
			return handled > 0;
		}
	}
}

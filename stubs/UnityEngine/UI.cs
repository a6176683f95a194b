// Stand-in for Unity's UI components (UnityEngine.UI), for running the game's scripts outside Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	[Serializable]
	public struct Navigation
	{
		[SerializeField] private Selectable m_SelectOnDown, m_SelectOnRight;
		public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
		public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
		/// <summary>
		/// Leaves both links empty and has no mode at all here, while Unity's default navigation
		/// uses the Automatic mode.
		/// </summary>
		public static Navigation defaultNavigation => new Navigation();
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] private Graphic m_TargetGraphic;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

		// As the editor does when the component is added: the graphic on the same object is the target.
		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		// Interactable, and no CanvasGroup above it (up to one that ignores its parents) blocks interaction.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null || !group.enabled) continue;
				if (!group.interactable) return false;
				if (group.ignoreParentGroups) break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		private void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) => Press();
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
		public virtual float value { get => m_Value; set => Set(value); }

		// Clamped to min..max; listeners hear only a real change.
		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable, IDeselectHandler
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = "";
		public int characterLimit;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}

		// Leaving the field ends the edit.
		public virtual void OnDeselect(BaseEventData eventData) => onEndEdit.Invoke(m_Text);
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		[SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0, 1);

		/// <summary>
		/// Only the clamped value is stored here and nothing moves, while Unity derives these
		/// positions from the content and viewport bounds and moves the content when they are set.
		/// </summary>
		public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => m_NormalizedPosition.x = Mathf.Clamp01(value); }
		public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => m_NormalizedPosition.y = Mathf.Clamp01(value); }
	}

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1;
	}
}

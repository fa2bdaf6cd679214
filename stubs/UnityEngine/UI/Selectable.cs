// Stand-in for UnityEngine.UI controls: Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect; taps reach them through HostInput.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f) };

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		// Interactable unless it or a CanvasGroup above says no.
		public virtual bool IsInteractable()
		{
			return m_Interactable && !GetComponentsInParent<CanvasGroup>().Any(g => g.enabled && !g.interactable);
		}

		// A selectable takes the press itself, so the click that follows reaches it and not a parent.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		/// <summary>
		/// These pointer handlers change no state, while Unity's move the selectable between
		/// pressed, highlighted and normal and run its transition.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
	}

	public partial class Button : Selectable, IPointerClickHandler
	{
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity also requires the left button; the event data here has no button, so any click
			// passes.
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}

		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}
	}

	public partial class Toggle : Selectable, IPointerClickHandler
	{
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged => m_OnValueChanged;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}

		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}
	}

	public partial class Slider : Selectable, IDragHandler
	{
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged => m_OnValueChanged;

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v)
				return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}

		// Left to right along its rect, the value follows the finger.
		public override void OnPointerDown(PointerEventData eventData)
		{
			OnDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			RectTransform rt = (RectTransform)transform;
			Rect r = rt.rect;
			float x = rt.InverseTransformPoint(eventData.position).x;
			Set(Mathf.Lerp(m_MinValue, m_MaxValue, Mathf.InverseLerp(r.xMin, r.xMax, x)));
		}

		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}
	}

	public partial class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			// This stub only clamps and stores, while Unity's setter also raises onValueChanged.
			set { m_Value = Mathf.Clamp01(value); }
		}
	}

	public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		public bool vertical
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		// The content follows the finger on the axes that scroll.
		public virtual void OnDrag(PointerEventData eventData)
		{
			// Here the raw delta is added with no bounds or inertia, while Unity positions the
			// content from where the drag began and limits it by its movement type.
			if (m_Content == null || !IsActive())
				return;
			Vector2 d = eventData.delta;
			m_Content.anchoredPosition += new Vector2(m_Horizontal ? d.x : 0f, m_Vertical ? d.y : 0f);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}

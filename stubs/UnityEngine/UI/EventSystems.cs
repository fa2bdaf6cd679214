// Stand-in for UnityEngine.EventSystems: the event system, pointer event data, raycasts over UI graphics and the handler interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract partial class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public partial class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current => systems.FirstOrDefault(s => s);

		protected virtual void OnEnable()
		{
			systems.Add(this);
		}

		protected virtual void OnDisable()
		{
			systems.Remove(this);
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// Unlike Unity, which asks each active raycaster module, graphic or physics, this stub
			// checks only UI graphics, so a collider is never hit.
			Raycast(eventData.position, raycastResults);
		}

		// The UI graphics under the point that take raycasts, topmost first (no raycaster components needed).
		internal static void Raycast(Vector2 position, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			raycastResults.AddRange(Object.FindObjectsOfType<Graphic>()
				.Where(g => g.canvas != null && g.TakesRaycasts()
					&& RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position, null))
				.Select(g => new RaycastResult { gameObject = g.gameObject, depth = g.depth, sortingOrder = g.canvas.sortingOrder })
				.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth));
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		internal int depth;
		internal int sortingOrder;
	}

	public partial class BaseEventData
	{
		/// <summary>
		/// This stub drops eventSystem, while Unity keeps it on the event data.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}

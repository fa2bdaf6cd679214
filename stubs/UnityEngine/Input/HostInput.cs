// Stand-in for the device's touch screen and keys: the host and tests feed taps, drags and key presses here; each runs its own frames.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class HostInput
	{
		const int DragSteps = 5;
		static Action atFrameStart;

		static HostInput()
		{
			PlayerLoop.FrameStart += () =>
			{
				Action a = atFrameStart;
				atFrameStart = null;
				a?.Invoke();
			};
		}

		// Runs one frame with the given input applied at its start, before any Update.
		static void Frame(Action input)
		{
			atFrameStart = input;
			PlayerLoop.Frame();
		}

		// A touch on the object: down in one frame, up in the next, at the object's position.
		public static void Tap(GameObject target)
		{
			Finger f = new Finger(target);
			Frame(f.Down);
			Frame(() => f.Up(f.start));
		}

		// A touch on the object that moves through the world points (each over a few frames), then lifts at the last.
		public static void Drag(GameObject target, params Vector3[] worldPath)
		{
			Finger f = new Finger(target);
			Frame(f.Down);
			Vector2 from = f.start;
			foreach (Vector3 point in worldPath)
			{
				for (int i = 1; i <= DragSteps; i++)
				{
					Vector2 p = Vector2.Lerp(from, point, i / (float)DragSteps);
					Frame(() => f.Move(p));
				}
				from = point;
			}
			Frame(() => f.Up(from));
		}

		// A key press: GetKeyDown in one frame, GetKeyUp in the next (Escape is the back button).
		public static void Key(KeyCode key)
		{
			Frame(() => Input.KeyDown(key));
			Frame(() => Input.KeyUp(key));
		}

		// One finger's pointer events, sent the way the event system and OnMouse messages send them.
		sealed class Finger
		{
			readonly GameObject target;
			internal readonly Vector2 start;
			readonly PointerEventData data;
			GameObject pressed, dragged, over;
			bool dragging;

			internal Finger(GameObject target)
			{
				this.target = target;
				start = target.transform.position;
				data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
			}

			internal void Down()
			{
				Input.Pointer(TouchPhase.Began, start);
				over = target;
				pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data))
					?? GetEventHandler<IPointerClickHandler>(target);
				dragged = GetEventHandler<IDragHandler>(target);
				SendMouse("OnMouseDown");
			}

			internal void Move(Vector2 position)
			{
				Input.Pointer(TouchPhase.Moved, position);
				data.delta = position - data.position;
				data.position = position;
				if (!dragging && dragged != null)
				{
					dragging = true;
					Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
					if (pressed != dragged)
					{
						Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
						pressed = null;
					}
				}
				if (dragging)
					Execute<IDragHandler>(dragged, h => h.OnDrag(data));
				GameObject now = Over(position);
				if (now != over)
				{
					Exit(over, now);
					over = now;
				}
			}

			internal void Up(Vector2 position)
			{
				Input.Pointer(TouchPhase.Ended, position);
				data.delta = position - data.position;
				data.position = position;
				Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
				if (pressed != null && pressed == GetEventHandler<IPointerClickHandler>(over))
					Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
				if (dragging)
					Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
				Exit(over, null);
				SendMouse("OnMouseUp");
				if (over == target)
					SendMouse("OnMouseUpAsButton");
			}

			// UI objects: the target while the finger is inside its rect, else the topmost graphic there.
			GameObject Over(Vector2 position)
			{
				if (!(target.transform is RectTransform rt) || RectTransformUtility.RectangleContainsScreenPoint(rt, position))
					return target;
				List<RaycastResult> hits = new List<RaycastResult>();
				EventSystem.Raycast(position, hits);
				return hits.Count > 0 ? hits[0].gameObject : null;
			}

			// The pointer leaves from (and its parents) for to: exits go to those that are not above to.
			void Exit(GameObject from, GameObject to)
			{
				for (Transform t = from != null ? from.transform : null; t != null; t = t.parent)
				{
					if (to != null && to.transform.IsChildOf(t))
						break;
					Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
				}
			}

			void SendMouse(string message)
			{
				if (!target || !target.activeInHierarchy)
					return;
				foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
					if (mb.isActiveAndEnabled)
						mb.CallMessage(message, null);
			}
		}

		static bool CanExecute<T>(GameObject go)
		{
			foreach (Component c in go.GetComponents<Component>())
				if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
					return true;
			return false;
		}

		// The object itself or its nearest parent that handles T.
		static GameObject GetEventHandler<T>(GameObject go)
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				if (CanExecute<T>(t.gameObject))
					return t.gameObject;
			return null;
		}

		static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call)
		{
			GameObject handler = GetEventHandler<T>(go);
			Execute(handler, call);
			return handler;
		}

		// Calls every enabled T on the object; an exception is logged, as the event system does.
		static void Execute<T>(GameObject go, Action<T> call)
		{
			if (go == null)
				return;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!(c is T handler) || c is Behaviour b && !b.isActiveAndEnabled)
					continue;
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

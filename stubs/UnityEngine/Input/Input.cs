// Stand-in for UnityEngine.Input: keys, mouse button and touches as HostInput fed them for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static readonly List<Touch> touchList = new List<Touch>();

		static Input()
		{
			PlayerLoop.FrameEnd += EndFrame;
		}

		public static Vector3 mousePosition { get; private set; }
		public static bool anyKey => keysHeld.Count > 0 || mouseHeld;
		public static Touch[] touches => touchList.ToArray();
		public static int touchCount => touchList.Count;

		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Only button 0 is tracked, so any other button reads false in this stub, unlike Unity,
		/// which also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

		// The default axes, fed by the arrow and WASD keys held this frame.
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal":
					return Held(KeyCode.RightArrow, KeyCode.D) - Held(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical":
					return Held(KeyCode.UpArrow, KeyCode.W) - Held(KeyCode.DownArrow, KeyCode.S);
				// An axis name not listed gives 0 in this stub, unlike Unity, which throws an
				// ArgumentException for an axis that is not set up.
				default:
					return 0f;
			}
		}

		static float Held(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

		internal static void KeyDown(KeyCode key)
		{
			keysHeld.Add(key);
			keysDown.Add(key);
		}

		internal static void KeyUp(KeyCode key)
		{
			keysHeld.Remove(key);
		}

		// One finger (id 0), reported as a touch and as mouse button 0, as a phone does.
		internal static void Pointer(TouchPhase phase, Vector2 position)
		{
			Vector2 last = phase != TouchPhase.Began && touchList.Count > 0 ? touchList[0].position : position;
			touchList.Clear();
			touchList.Add(new Touch
			{
				fingerId = 0,
				phase = phase,
				position = position,
				deltaPosition = position - last,
				deltaTime = Time.unscaledDeltaTime,
				type = TouchType.Direct
			});
			mousePosition = position;
			mouseDown = phase == TouchPhase.Began;
			mouseUp = phase == TouchPhase.Ended;
			mouseHeld = phase != TouchPhase.Ended;
		}

		static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = mouseUp = false;
			for (int i = touchList.Count - 1; i >= 0; i--)
			{
				Touch t = touchList[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					touchList.RemoveAt(i);
					continue;
				}
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus
	}
}

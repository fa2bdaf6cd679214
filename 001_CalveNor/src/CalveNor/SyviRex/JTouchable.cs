/*
 * Turns mouse, finger and script-made presses into tracked touch objects for one scene object,
 * pairs the first two live touches into a single gesture, and steps every touch, gesture and tap
 * record once per frame. Each Update or FixedUpdate, depending on runOnFixedUpdate, caches that
 * step's delta time and runs UpdateLoop. UpdateLoop first admits new presses through UpdateTouches
 * and only then advances the three lists, so a press that begins this frame is already registered
 * when the lists are stepped. DestroyTouch and CancelTouch also end the active gesture when it
 * used the removed touch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using QuaroZo;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Every JTouch and Gesture is constructed with a reference to this component, so the public
	/// settings and lists here are reachable from them.
	/// </summary>
	public class JTouchable : MonoBehaviour
	{
		[Header("Settings")]
		[Tooltip("The camera to consider for raycasting")]
		public Camera telecamera;
		[Tooltip("The layer to consider")]
		public LayerMask layerMask;
		[Tooltip("If you don't need that long, reduce it")]
		public float raycastLength;
		[Range(1,10)]
		[Tooltip("The number of TOTAL screen taps allowed (not just those on this Touchable)")]
		public int maximumTouchesAllowed;
		[Tooltip("The number of screen taps allowed (ONLY those on this Touchable)")]
		[Range(1,10)]
		public int maximumTouchesAllowedOnThisTouchable;
		[Tooltip("If TRUE an OnEnter event makes the object pressed (and consequently calls the OnRelease without having called an OnPress)")]
		public bool onEnterCountsAsPressed;
		[Tooltip("If TRUE an OnPress event does not call an OnEnter event, so as soon as you touch an object it will not be called OnEnter (But it will be called only when the finger goes out and back in)")]
		public bool onPressNotCallOnEnter;
		[Tooltip("Can it cross the UI? By default=no")]
		public bool canPassThroughUI;
		[Tooltip("Touch detection on FixedUpdate? NOT RECOMMENDED, skip input!")]
		public bool runOnFixedUpdate;
		[Tooltip("Touch and Mouse do not create touches, but only the scripts (useful for the CPU or tutorial for example)")]
		public bool allowOnlyVirtualTouches;

		// Sistema touch
		[Space(10)]
		[Tooltip("Normalized distance before activating DRAG")]
		[Header("Touch")]
		public float dragDistanceThreshold;
		[Tooltip("Maximum time to be considered a TAP")]
		public float tapTimeThreshold;
		[Tooltip("Minimum time to activate LONG PRESS")]
		public float longPressTimeThreshold;
		[Tooltip("Maximum time to record SWIPE")]
		public float swipeTimeThreshold;
		[Tooltip("Normalized distance before registering SWIPE")]
		public float swipeDistanceThreshold;
		[Tooltip("Minimum speed to record SWIPE")]
		public float swipeSpeedThreshold;
		[Tooltip("Maximum time between taps to record DOUBLE TAP")]
		public float doubleTapTimeThreshold;
		[Tooltip("Maximum normalized distance to record DOUBLE TAP")]
		public float doubleTapDistanceThreshold;
		[Tooltip("Don't ignore touches that are deemed to be not on the right game object")]
		public bool dontRequirePressesToBeOnGameObject;

		// Sistema gesture
		[Space(10)]
		[Tooltip("If you have activated a PAN you cannot activate a PINCH")]
		[Header("Gestures")]
		public bool allowOnlyOneGestureAtATime;
		[Tooltip("Normalized delta/distance to record PINCH")]
		public float pinchDistanceThreshold;
		[Tooltip("Normalized delta/distance to record PAN")]
		public float panDistanceThreshold;
		[Tooltip("Delta/Maximum normalized distance between two touches to record PAN")]
		public float touchesDistanceThresholdForPan;
		[Tooltip("Minimum angle to register a ROTATE [in degrees]")]
		public float rotationThreshold;

		// Debug
		[Space(10)]
		[Tooltip("Print log? Take it out in production!")]
		[Header("Debug")]
		public bool debug_log;
		[Tooltip("Gizmo pellet radius")]
		public float debug_grandezzaGizmo;


		[Space(10)]
		public List<JTouch> touchesList;
		public List<Gesture> gesturesList;
		public List<TapInstance> tapInstancesList;
		/// <summary>
		/// The one gesture built from two touches, also held in gesturesList; null while no pair is
		/// formed.
		/// </summary>
		private Gesture activeGesture;

		public int NumTouches => touchesList.Count;
		public int NumGestures => gesturesList.Count;

		[Header("Callback")]
		public TouchEvents touchEvents;
		[Header("Callback Gestures")]
		public GestureEvents gestureEvents;

		[HideInInspector]
		public float			deltaTime;					// Delta Time Cached
		[HideInInspector]
		public Transform		myTrans;						// Cached transform
		[HideInInspector]
		public bool				is2dCollider;				// Is it a 2d type collider? If TRUE I do the Raycast 2D
		[HideInInspector]
		public EventSystem		eventSystem;               // Current event system.

		private void Start() { GetReference(); }
		/// <summary>
		/// Only fills what is missing: an assigned camera is kept, with Camera.main as fallback,
		/// and existing lists and event holders keep their contents, so a repeat call from
		/// UpdateLoop or CreateVirtualTouch changes nothing already set.
		/// </summary>
		private void GetReference()
		{
			myTrans = transform;
			if (telecamera == null) telecamera = Camera.main;
			is2dCollider = GetComponent<Collider2D>() != null;
			eventSystem = EventSystem.current;
			touchesList ??= new List<JTouch>();
			gesturesList ??= new List<Gesture>();
			tapInstancesList ??= new List<TapInstance>();
			touchEvents ??= new TouchEvents();
			gestureEvents ??= new GestureEvents();
		}
		private void Update() { if (!runOnFixedUpdate) { deltaTime = Time.deltaTime; UpdateLoop(); } }
		private void FixedUpdate() { if (runOnFixedUpdate) { deltaTime = Time.fixedDeltaTime; UpdateLoop(); } }
		// Lists are walked over copies because touches and taps remove themselves.
		private void UpdateLoop()
		{
			// myTrans serves as the sign that references have been loaded.
			if (myTrans == null) GetReference();
			UpdateTouches();
			// Touches are stepped before gestures, which are built from them.
			foreach (JTouch touch in touchesList.ToArray()) touch.Update();
			foreach (Gesture gesture in gesturesList.ToArray()) gesture.Update();
			foreach (TapInstance tap in tapInstancesList.ToArray()) tap.Update();
		}


		/// <summary>
		/// New fingers (or the mouse button) make touches, within both limits; two touches make a
		/// gesture and losing one ends it.
		/// </summary>
		private void UpdateTouches()
		{
			if (!allowOnlyVirtualTouches)
			{
				if (CheckMouseInput())
				{
					// The mouse is finger id -1; only a left-button press starts it, and a press
					// while that touch lives is ignored. Example: with
					// maximumTouchesAllowedOnThisTouchable 2 and two virtual touches alive, a
					// click makes no touch.
					if (Input.GetMouseButtonDown(0) && FindTouchWithFingerId(-1) == null && touchesList.Count < maximumTouchesAllowedOnThisTouchable)
						CreateTouch(-1, JTouch.TouchType.Mouse);
				}
				else
				{
					for (int i = 0; i < Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						// Only fingers in their Began phase are taken, so a finger that lands
						// earlier and slides on is never adopted; ids already tracked are skipped.
						if (touch.phase != TouchPhase.Began || FindTouchWithFingerId(touch.fingerId) != null)
							continue;
						// Example: with maximumTouchesAllowed 2 and three fingers down, every
						// Began finger this frame is refused.
						if (Input.touchCount > maximumTouchesAllowed || touchesList.Count >= maximumTouchesAllowedOnThisTouchable)
							continue;
						CreateTouch(touch.fingerId, JTouch.TouchType.Touch);
					}
				}
			}

			// The gesture always pairs the two oldest touches in list order and a third touch
			// never joins; when one of the pair leaves the list the gesture is destroyed, and a
			// new pair forms on the next frame if two touches remain.
			if (activeGesture == null && touchesList.Count >= 2)
				CreateGesture(touchesList[0], touchesList[1]);
			else if (activeGesture != null && (!touchesList.Contains(activeGesture.touch_1) || !touchesList.Contains(activeGesture.touch_2)))
				DestroyGesture();
		}
		private void CreateGesture(JTouch touch_1, JTouch touch_2)
		{
			activeGesture = new Gesture(this, touch_1, touch_2);
			gesturesList.Add(activeGesture);
		}
		/// <summary>
		/// DestroyGesture and CancelGesture differ only in which Gesture method they call; both
		/// clear activeGesture so UpdateTouches can pair again.
		/// </summary>
		private void DestroyGesture()
		{
			activeGesture.Destroy();
			gesturesList.Remove(activeGesture);
			activeGesture = null;
		}
		private void CancelGesture()
		{
			activeGesture.Cancel();
			gesturesList.Remove(activeGesture);
			activeGesture = null;
		}
		private JTouch CreateTouch(int fingerId, JTouch.TouchType touchType, Vector3 posizioneVirtualeIniziale = default(Vector3))
		{
			JTouch touch = new JTouch(this, fingerId, touchType);
			// Only virtual touches take their position from the argument, before their first
			// Update; mouse and finger touches ignore it.
			if (touchType == JTouch.TouchType.Virtuale)
				touch.SetPosizioneVirtuale(posizioneVirtualeIniziale);
			touchesList.Add(touch);
			// The press happens now, so a touch created this frame is not a frame late.
			touch.Update();
			return touch;
		}
		/// <summary>
		/// With usaPosizioneWorld true the point is a world position converted to screen pixels
		/// through telecamera; otherwise it is taken as pixels already. The touch is returned so
		/// the caller can keep hold of it.
		/// </summary>
		public JTouch CreateVirtualTouch(Vector3 posizioneVirtualePixelIniziale, bool usaPosizioneWorld = false)
		{
			if (myTrans == null) GetReference();
			Vector3 pixel = usaPosizioneWorld ? telecamera.WorldToScreenPoint(posizioneVirtualePixelIniziale) : posizioneVirtualePixelIniziale;
			return CreateTouch(FindFingerIdForVirtualTouch(), JTouch.TouchType.Virtuale, pixel);
		}
		// Virtual fingers take ids from 100 up, clear of real fingers and the mouse (-1).
		private int FindFingerIdForVirtualTouch()
		{
			int id = 100;
			while (FindTouchWithFingerId(id) != null) id++;
			return id;
		}
		/// <summary>
		/// The gesture that used this touch is ended in the same call, so it never outlives its
		/// touch until the next UpdateTouches.
		/// </summary>
		public void DestroyTouch(JTouch touch)
		{
			touch.Destroy();
			touchesList.Remove(touch);
			if (activeGesture != null && (activeGesture.touch_1 == touch || activeGesture.touch_2 == touch))
				DestroyGesture();
		}
		public void DestroyAllTouches() { foreach (JTouch touch in touchesList.ToArray()) DestroyTouch(touch); }
		/// <summary>
		/// Mirrors DestroyTouch, but calls Cancel on the touch and on its gesture.
		/// </summary>
		public void CancelTouch(JTouch touch)
		{
			touch.Cancel();
			touchesList.Remove(touch);
			if (activeGesture != null && (activeGesture.touch_1 == touch || activeGesture.touch_2 == touch))
				CancelGesture();
		}
		public void CancelAllTouches() { foreach (JTouch touch in touchesList.ToArray()) CancelTouch(touch); }
		/// <summary>
		/// Disabling cancels rather than destroys every touch; the null check covers a disable
		/// before GetReference has created the list.
		/// </summary>
		private void OnDisable() { if (touchesList != null) CancelAllTouches(); }

		/// <summary>
		/// Returns null when no touch has that id; ids stay unique because every creation path in
		/// this class checks for a free one first.
		/// </summary>
		public JTouch FindTouchWithFingerId(int fingerId) { return touchesList.Find(t => t.fingerId == fingerId); }
		public void CreateTapInstance(TapInstance tap) { tapInstancesList.Add(tap); }
		public void DestroyTapInstance(TapInstance tap) { tapInstancesList.Remove(tap); }
		// The mouse stands in for a finger when there are no touches.
		public bool CheckMouseInput() { return Input.touchCount == 0; }

		public void
		DebugPrint(object mess) { if (debug_log) Debug.Log(mess); }
	}
}

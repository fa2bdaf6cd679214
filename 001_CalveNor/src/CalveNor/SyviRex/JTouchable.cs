using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using QuaroZo;

namespace CalveNor.SyviRex
{
	public class JTouchable : MonoBehaviour
	{
		[Header("Settings")]
		[Tooltip("The camera to consider for raycasting")]
		public Camera telecamera;
		[Tooltip("The layer to consider")]
		public LayerMask layerMask;
		[Tooltip("If you don't need that long, reduce it")]
		public float raycastLength;
		/// <summary>
		/// Range only clamps the Inspector slider to 1..10; a script assigning this field directly
		/// is not held to that range.
		/// </summary>
		[Range(1,10)]
		[Tooltip("The number of TOTAL screen taps allowed (not just those on this Touchable)")]
		public int maximumTouchesAllowed;
		/// <summary>
		/// Also clamped to 1..10 in the Inspector only. This limit counts touches on this object
		/// alone, while the one above counts every touch on screen.
		/// </summary>
		[Tooltip("The number of screen taps allowed (ONLY those on this Touchable)")]
		[Range(1,10)]
		public int maximumTouchesAllowedOnThisTouchable;
		/// <summary>
		/// With this set, a release can arrive without a matching press, so release handlers must
		/// not assume a press happened first.
		/// </summary>
		[Tooltip("If TRUE an OnEnter event makes the object pressed (and consequently calls the OnRelease without having called an OnPress)")]
		public bool onEnterCountsAsPressed;
		[Tooltip("If TRUE an OnPress event does not call an OnEnter event, so as soon as you touch an object it will not be called OnEnter (But it will be called only when the finger goes out and back in)")]
		public bool onPressNotCallOnEnter;
		[Tooltip("Can it cross the UI? By default=no")]
		public bool canPassThroughUI;
		/// <summary>
		/// The tooltip warns that polling in FixedUpdate can miss input, because FixedUpdate may
		/// run zero or several times per rendered frame.
		/// </summary>
		[Tooltip("Touch detection on FixedUpdate? NOT RECOMMENDED, skip input!")]
		public bool runOnFixedUpdate;
		/// <summary>
		/// Lets scripted touches, such as CreateVirtualTouch, drive the object while real touch and
		/// mouse input is ignored.
		/// </summary>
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


		/// <summary>
		/// Public so the live touch, gesture and tap state shows in the Inspector while debugging.
		/// </summary>
		[Space(10)]
		public List<JTouch> touchesList;
		public List<Gesture> gesturesList;
		public List<TapInstance> tapInstancesList;
		/// <summary>
		/// Private, so it is kept out of the Inspector and can only change through the gesture
		/// methods of this class.
		/// </summary>
		private Gesture activeGesture;

		public int NumTouches { get; }
		public int NumGestures { get; }

		[Header("Callback")]
		public TouchEvents touchEvents;
		[Header("Callback Gestures")]
		public GestureEvents gestureEvents;

		/// <summary>
		/// Hidden from the Inspector but still public and serialized; these hold cached runtime
		/// values rather than settings.
		/// </summary>
		[HideInInspector]
		public float			deltaTime;					// Delta Time Cached
		[HideInInspector]
		public Transform		myTrans;						// Cached transform
		[HideInInspector]
		public bool				is2dCollider;				// Is it a 2d type collider? If TRUE I do the Raycast 2D
		[HideInInspector]
		public EventSystem		eventSystem;               // Current event system.

		private void Start() { }
		private void GetReference() { }
		private void Update() { }
		private void FixedUpdate() { }
		private void UpdateLoop(){ }


		private void UpdateTouches() { }
		private void CreateGesture(JTouch touch_1, JTouch touch_2) { }
		private void DestroyGesture() { }
		private void CancelGesture() { }
		/// <summary>
		/// When the caller omits the start position, it is Vector3.zero.
		/// </summary>
		private JTouch CreateTouch(int fingerId, JTouch.TouchType touchType, Vector3 posizioneVirtualeIniziale = default(Vector3)) { return default(JTouch); }
		/// <summary>
		/// usaPosizioneWorld defaults to false, so the given position is taken as pixels unless it
		/// is set.
		/// </summary>
		public JTouch CreateVirtualTouch(Vector3 posizioneVirtualePixelIniziale, bool usaPosizioneWorld = false) { return default(JTouch); }
		private int FindFingerIdForVirtualTouch() { return default(int); }
		public void DestroyTouch(JTouch touch) { }
		public void DestroyAllTouches() { }
		public void CancelTouch(JTouch touch) { }
		public void CancelAllTouches() { }
		private void OnDisable() { }

		public JTouch FindTouchWithFingerId(int fingerId) { return default(JTouch); }
		public void CreateTapInstance(TapInstance tap) { }
		public void DestroyTapInstance(TapInstance tap) { }
		public bool CheckMouseInput() { return default(bool); }

		public void
		DebugPrint(object mess) { }
	}
}

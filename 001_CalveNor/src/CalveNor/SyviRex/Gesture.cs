/*
 * Follows a two-finger gesture on the manager's object. Construction records the starting spread,
 * midpoint and angle of the two touches. Each Update compares the touches' cached screen positions
 * with those starting values and with last frame's, raises pinch, pan and rotate begin or changed
 * events through the manager's gestureEvents, and then raises a keep event. Destroy and Cancel
 * stamp the end time and raise the end or cancel event. Positions come from each JTouch's cache,
 * so the touches need their own Update before this one in a frame.
 */
using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
	[Serializable]
	public class Gesture
	{
		private JTouchable manager;

		public JTouch touch_1;

		public JTouch touch_2;

		public GameObject gameObject;

		public float tempoGesture;

		public float tempoInizioGesture;

		public float tempoFineGesture;

		/// <summary>
		/// Screen distances are in screen heights: touches 540 pixels apart on a 1080-pixel-high
		/// screen give 0.5, so the thresholds hold across resolutions.
		/// </summary>
		public float distanzaTocchiInizialeScreen;

		public float distanzaTocchiScreen;

		/// <summary>
		/// The delta fields hold the change since the previous Update, not since the start.
		/// </summary>
		public float deltaDistanzaTocchiScreen;

		public float distanzaTocchiInizialeWorld;

		public float distanzaTocchiWorld;

		public float deltaDistanzaTocchiWorld;

		public float rotazioneIniziale;

		public float rotazione;

		public float deltaRotazione;

		public bool hasPinched;

		public bool hasPanned;

		public bool hasRotated;

		// Midpoint of the two touches where the gesture began, in pixels.
		private Vector3 centroIniziale;

		public Gesture(JTouchable manager, JTouch touch_1, JTouch touch_2)
		{
			this.manager = manager;
			this.touch_1 = touch_1;
			this.touch_2 = touch_2;
			gameObject = manager.gameObject;
			// Start runs inside the constructor and already raises onGestureBegin, so the touches
			// must hold cached positions by then; a JTouch that has not had its first Update still
			// caches (0,0,0).
			Start();
		}

		public JTouchable GetTouchable()
		{
			return manager;
		}

		private void Start()
		{
			tempoInizioGesture = Time.time;
			Vector3 p1 = touch_1.GetScreenPosition(true), p2 = touch_2.GetScreenPosition(true);
			centroIniziale = (p1 + p2) / 2f;
			distanzaTocchiInizialeScreen = Vector3.Distance(p1, p2) / Screen.height;
			distanzaTocchiScreen = distanzaTocchiInizialeScreen;
			distanzaTocchiInizialeWorld = WorldDistance(p1, p2);
			distanzaTocchiWorld = distanzaTocchiInizialeWorld;
			rotazioneIniziale = GetRotation();
			OnGestureBegin();
		}

		/// <summary>
		/// Pinch when the fingers' distance changes, pan when both move together, rotate when the
		/// line between them turns, each past its threshold; with allowOnlyOneGestureAtATime the
		/// first one recognised is the only one.
		/// </summary>
		public void Update()
		{
			tempoGesture = Time.time - tempoInizioGesture;
			Vector3 p1 = touch_1.GetScreenPosition(true), p2 = touch_2.GetScreenPosition(true);
			float screen = Vector3.Distance(p1, p2) / Screen.height;
			deltaDistanzaTocchiScreen = screen - distanzaTocchiScreen;
			distanzaTocchiScreen = screen;
			float world = WorldDistance(p1, p2);
			deltaDistanzaTocchiWorld = world - distanzaTocchiWorld;
			distanzaTocchiWorld = world;
			// Mathf.DeltaAngle wraps the turn into -180..180: starting at 170 degrees and now at
			// -170 gives 20, not -340, so crossing the Atan2 seam does not read as a huge
			// rotation.
			float r = Mathf.DeltaAngle(rotazioneIniziale, GetRotation());
			deltaRotazione = r - rotazione;
			rotazione = r;

			bool one = manager.allowOnlyOneGestureAtATime;
			float spread = Mathf.Abs(distanzaTocchiScreen - distanzaTocchiInizialeScreen);
			float moved = Vector3.Distance((p1 + p2) / 2f, centroIniziale) / Screen.height;

			// The checks run in this order, so when allowOnlyOneGestureAtATime is on and several
			// thresholds pass in the same frame, pinch wins over pan and pan wins over rotate.
			if (hasPinched) OnPinchChanged();
			else if (!(one && (hasPanned || hasRotated)) && spread > manager.pinchDistanceThreshold) { hasPinched = true; OnPinchBegin(); }

			// A pan also needs the spread to stay under touchesDistanceThresholdForPan, so fingers
			// moving apart while drifting are not read as a pan.
			if (hasPanned) OnPanChanged();
			else if (!(one && (hasPinched || hasRotated)) && moved > manager.panDistanceThreshold && spread < manager.touchesDistanceThresholdForPan) { hasPanned = true; OnPanBegin(); }

			if (hasRotated) OnRotateChanged();
			else if (!(one && (hasPinched || hasPanned)) && Mathf.Abs(rotazione) > manager.rotationThreshold) { hasRotated = true; OnRotateBegin(); }

			OnGestureKeep();
		}

		/// <summary>
		/// Distance in world units between the two points after the camera's screen-to-world
		/// conversion.
		/// </summary>
		private float WorldDistance(Vector3 p1, Vector3 p2)
		{
			Camera cam = manager.telecamera;
			return Vector3.Distance(cam.ScreenToWorldPoint(p1), cam.ScreenToWorldPoint(p2));
		}

		/// <summary>
		/// Angle in degrees of the line from the first touch to the second.
		/// </summary>
		private float GetRotation()
		{
			Vector3 d = touch_2.GetScreenPosition(true) - touch_1.GetScreenPosition(true);
			return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// Ends the gesture normally; Cancel differs only in the event it raises.
		/// </summary>
		public void Destroy()
		{
			tempoFineGesture = Time.time;
			OnGestureEnd();
		}

		public void Cancel()
		{
			tempoFineGesture = Time.time;
			OnGestureCancel();
		}

		private void OnGestureBegin()
		{
			manager.gestureEvents.onGestureBegin?.Invoke(this);
		}

		private void OnPinchBegin()
		{
			manager.gestureEvents.onPinchBegin?.Invoke(this);
		}

		private void OnPinchChanged()
		{
			manager.gestureEvents.onPinchChanged?.Invoke(this);
		}

		private void OnPanBegin()
		{
			manager.gestureEvents.onPanBegin?.Invoke(this);
		}

		private void OnPanChanged()
		{
			manager.gestureEvents.onPanChanged?.Invoke(this);
		}

		private void OnRotateBegin()
		{
			manager.gestureEvents.onRotateBegin?.Invoke(this);
		}

		private void OnRotateChanged()
		{
			manager.gestureEvents.onRotateChanged?.Invoke(this);
		}

		private void OnGestureKeep()
		{
			manager.gestureEvents.onGestureKeep?.Invoke(this);
		}

		private void OnGestureEnd()
		{
			manager.gestureEvents.onGestureEnd?.Invoke(this);
		}

		private void OnGestureCancel()
		{
			manager.gestureEvents.onGestureCancel?.Invoke(this);
		}
	}
}

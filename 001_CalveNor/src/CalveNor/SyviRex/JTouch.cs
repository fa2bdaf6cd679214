/*
 * Tracks one pointer (a finger, the mouse or a position set from code) against the manager's
 * object and turns its motion into touch events. The first Update only initialises the touch. Each
 * later Update refreshes the cached pixel position and adds up the distance travelled. It then
 * applies the on-object result from the world lookup to raise enter or exit, checks drag, long
 * press and keep, and asks the manager to destroy or cancel the touch once its input has ended.
 * Destroy sorts a release into a tap, double tap or swipe, pairing taps through the manager's tap
 * instance list.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalveNor.SyviRex
{
	[Serializable]
	public class JTouch
	{
		public enum TouchType
		{
			Touch,
			Mouse,
			Virtuale
		}

		public int fingerId;

		public TouchType touchType;

		private JTouchable manager;

		public GameObject gameObject;

		public RaycastHit raycastInfo;

		public bool isOnGameObject;

		public bool objectPressed;

		public bool hasDragged;

		public bool hasLongPressed;

		/// <summary>
		/// Set by Destroy or Cancel; after that Update does nothing, and further Destroy or Cancel
		/// calls return at once.
		/// </summary>
		public bool isDestroyed;

		public Transform objectTransform;

		public float touchTime;

		public float startTouchTime;

		public float endTouchTime;

		public float distanzaPercorsaWorld;

		public float distanzaPercorsaScreen;

		public bool inizializziato;

		/// <summary>
		/// On-object result from the latest raycast, held until Update applies it so that the
		/// enter/exit comparison still sees the old value first.
		/// </summary>
		private bool valueIsOnGameObjectDaSettare;

		private RaycastHit2D[] hits2D;

		// Pixel position cached at the last read, the virtual finger's position, and the start.
		private Vector3 posizionePixelCache;
		private Vector3 posizioneVirtuale;
		private Vector3 posizionePixelIniziale;

		public JTouch(JTouchable manager, int fingerId, TouchType touchType)
		{
			this.manager = manager;
			this.fingerId = fingerId;
			this.touchType = touchType;
		}

		public int tid => fingerId;
		public Vector3 ScreenPos => GetScreenPosition(true);

		/// <summary>
		/// Same answer as IsOverUI().
		/// </summary>
		public bool isOverUI
		{
			get
			{
				return IsOverUI();
			}
		}

		public JTouchable GetTouchable()
		{
			return manager;
		}

		public float VelocitaMediaScreen()
		{
			// Average speed in screen heights per second: 0.6 travelled over 0.3 s gives 2. The
			// result is zero before any time has passed, so there is no division by zero.
			return touchTime > 0f ? distanzaPercorsaScreen / touchTime : 0f;
		}

		public float VelocitaMediaWorld()
		{
			return touchTime > 0f ? distanzaPercorsaWorld / touchTime : 0f;
		}

		/// <summary>
		/// First frame of the touch: a press when it starts on the object (or anywhere, when the
		/// manager does not require that), and an enter unless the manager turns that off.
		/// </summary>
		private void Start()
		{
			inizializziato = true;
			startTouchTime = Time.time;
			gameObject = manager.gameObject;
			objectTransform = manager.myTrans;
			posizionePixelCache = GetPixelPosition();
			posizionePixelIniziale = posizionePixelCache;
			CheckIsOnGameObject();
			if (isOnGameObject || manager.dontRequirePressesToBeOnGameObject)
			{
				OnPress();
				if (isOnGameObject && !manager.onPressNotCallOnEnter)
					OnEnter();
			}
		}

		public void Update()
		{
			if (isDestroyed)
				return;
			if (!inizializziato)
			{
				Start();
				// The first frame returns here, so no distance, drag or end check runs until the
				// next Update.
				return;
			}

			Vector3 lastPixel = posizionePixelCache;
			// Read before the cache is refreshed, so this is last frame's world position; moving
			// it below the refresh would make every step zero.
			Vector3 lastWorld = GetWorldPosition(true);
			posizionePixelCache = GetPixelPosition();
			// This lookup also raycasts the new position and stores the on-object result that is
			// applied just below.
			Vector3 world = GetWorldPosition(true, true);
			touchTime = Time.time - startTouchTime;
			distanzaPercorsaScreen += Vector3.Distance(lastPixel, posizionePixelCache) / Screen.height;
			distanzaPercorsaWorld += Vector3.Distance(lastWorld, world);

			// Crossing the object's edge.
			bool wasOn = isOnGameObject;
			SetIsOnGameObject(valueIsOnGameObjectDaSettare);
			if (!wasOn && isOnGameObject)
				OnEnter();
			else if (wasOn && !isOnGameObject)
				OnExit();

			// A drag starts once the straight-line distance from the start exceeds
			// dragDistanceThreshold in screen heights; 0.05 on a 1080-pixel screen is 54 pixels.
			// The frame it starts raises only OnBeginDrag, and later frames raise OnDrag only when
			// the position changed.
			if (!hasDragged && Vector3.Distance(posizionePixelIniziale, posizionePixelCache) / Screen.height > manager.dragDistanceThreshold)
			{
				hasDragged = true;
				OnBeginDrag();
			}
			else if (hasDragged && lastPixel != posizionePixelCache)
				OnDrag();

			// A long press needs the object pressed and no drag, and fires at most once.
			if (!hasDragged && !hasLongPressed && objectPressed && touchTime >= manager.longPressTimeThreshold)
			{
				hasLongPressed = true;
				OnLongPress();
			}

			if (objectPressed && isOnGameObject)
				OnKeep();

			// The finger's phase decides the ending: Ended destroys, Canceled cancels, and any
			// other phase leaves the touch alive. A mouse touch ends when the left button is up,
			// and a virtual touch never ends here.
			if (touchType == TouchType.Touch)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					if (touch.fingerId != fingerId)
						continue;
					if (touch.phase == TouchPhase.Ended)
						manager.DestroyTouch(this);
					else if (touch.phase == TouchPhase.Canceled)
						manager.CancelTouch(this);
					return;
				}
				// The finger is gone without an end phase.
				manager.CancelTouch(this);
			}
			else if (touchType == TouchType.Mouse && !Input.GetMouseButton(0))
				manager.DestroyTouch(this);
		}

		public void SetPosizioneVirtuale(Vector3 posizioneVirtuale, bool usaPosizioneWorld = false)
		{
			this.posizioneVirtuale = usaPosizioneWorld ? manager.telecamera.WorldToScreenPoint(posizioneVirtuale) : posizioneVirtuale;
		}

		private Vector3 GetPixelPosition()
		{
			switch (touchType)
			{
				case TouchType.Touch:
					for (int i = 0; i < Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						if (touch.fingerId == fingerId)
							return touch.position;
					}
					// When the finger is no longer listed, the last known position is kept.
					return posizionePixelCache;
				case TouchType.Mouse:
					return Input.mousePosition;
				default:
					return posizioneVirtuale;
			}
		}

		/// <summary>
		/// Also works out, when asked, whether the point is on the object; the answer is kept
		/// until Update applies it.
		/// </summary>
		private Vector3 GetWorldPosition(bool usaPosizionePixelInCache = false, bool checkIfIsOnGameObject = false)
		{
			Vector3 pixel = GetScreenPosition(usaPosizionePixelInCache);
			Camera cam = manager.telecamera;
			// The depth is the negated camera z, which puts the point on the plane z = 0 for a
			// camera facing along +z; for example, a camera at z = -10 projects at depth 10.
			Vector3 world = cam.ScreenToWorldPoint(new Vector3(pixel.x, pixel.y, -cam.transform.position.z));
			if (checkIfIsOnGameObject)
				SetIsOnGameObjectInCache(IsPixelOnGameObject(pixel));
			return world;
		}

		private void SetIsOnGameObjectInCache(bool value)
		{
			valueIsOnGameObjectDaSettare = value;
		}

		private void CheckIsOnGameObject()
		{
			SetIsOnGameObject(IsPixelOnGameObject(GetScreenPosition(true)));
		}

		// A ray from the camera through the point, against this object's colliders.
		private bool IsPixelOnGameObject(Vector3 pixel)
		{
			// Over UI the touch does not reach the object unless canPassThroughUI is set.
			if (IsOverUI() && !manager.canPassThroughUI)
				return false;
			Ray ray = manager.telecamera.ScreenPointToRay(pixel);
			// The nearest collider the ray meets takes the touch.
			if (manager.is2dCollider)
			{
				RaycastHit2D hit = Physics2D.GetRayIntersection(ray, manager.raycastLength, manager.layerMask);
				return hit && hit.transform == objectTransform;
			}

			return Physics.Raycast(ray, out raycastInfo, manager.raycastLength, manager.layerMask) && raycastInfo.transform == objectTransform;
		}

		private void SetIsOnGameObject(bool value)
		{
			isOnGameObject = value;
			// With onEnterCountsAsPressed, reaching the object marks it pressed without raising
			// OnPress, so a touch that slid onto it can still release, tap or swipe.
			if (value && !objectPressed && manager.onEnterCountsAsPressed)
				objectPressed = true;
		}

		public Vector3 GetScreenPosition(bool usaPosizionePixelInCache = false)
		{
			return usaPosizionePixelInCache ? posizionePixelCache : GetPixelPosition();
		}

		public bool IsOverUI()
		{
			EventSystem eventSystem = manager.eventSystem;
			if (eventSystem == null)
				return false;
			// Any raycast result from the event system counts as UI.
			var results = new System.Collections.Generic.List<RaycastResult>();
			eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = GetScreenPosition(true) }, results);
			return results.Count > 0;
		}

		/// <summary>
		/// Cancelling raises only OnCancel, never a release, tap or swipe.
		/// </summary>
		public void Cancel()
		{
			if (isDestroyed)
				return;
			isDestroyed = true;
			endTouchTime = Time.time;
			OnCancel();
		}

		/// <summary>
		/// The finger lifts: a release when the object was pressed, then a tap, double tap or swipe
		/// by the manager's thresholds.
		/// </summary>
		public void Destroy()
		{
			if (isDestroyed)
				return;
			isDestroyed = true;
			endTouchTime = Time.time;
			touchTime = endTouchTime - startTouchTime;
			// A touch that never pressed the object ends without any event.
			if (!objectPressed)
				return;
			OnRelease();
			// Straight-line distance from start to end in screen heights. A swipe divides it by
			// touchTime floored at 0.0001 s, so 0.3 in 0.15 s is a speed of 2.
			float distanza = Vector3.Distance(posizionePixelIniziale, posizionePixelCache) / Screen.height;
			// A tap needs no drag, no long press, a touch within tapTimeThreshold and the finger
			// still on the object; only a touch that fails these can become a swipe.
			if (!hasDragged && !hasLongPressed && touchTime <= manager.tapTimeThreshold && isOnGameObject)
			{
				OnTap();
				// A matching earlier tap makes this a double tap and is consumed; otherwise this
				// tap is stored so a later one can pair with it.
				if (CheckDoubleTap())
					OnDoubleTap();
				else
					manager.CreateTapInstance(GetTapInstance());
			}
			else if (touchTime <= manager.swipeTimeThreshold && distanza >= manager.swipeDistanceThreshold && distanza / Mathf.Max(touchTime, 0.0001f) >= manager.swipeSpeedThreshold)
				OnSwipe();
		}

		// A tap near an earlier one still alive counts as its second tap.
		private bool CheckDoubleTap()
		{
			foreach (TapInstance tap in manager.tapInstancesList)
			{
				// The first stored tap in list order within doubleTapDistanceThreshold screen
				// heights is the one paired.
				if (Vector3.Distance(tap.posizione, posizionePixelCache) / Screen.height <= manager.doubleTapDistanceThreshold)
				{
					manager.DestroyTapInstance(tap);
					return true;
				}
			}
			return false;
		}

		private TapInstance GetTapInstance()
		{
			return new TapInstance(manager, posizionePixelCache);
		}

		private void OnPress()
		{
			// Set before the event, so listeners already see the touch as pressed.
			objectPressed = true;
			manager.DebugPrint("OnPress " + fingerId);
			manager.touchEvents.onPress?.Invoke(this);
		}

		private void OnEnter()
		{
			manager.touchEvents.onEnter?.Invoke(this);
		}

		private void OnKeep()
		{
			manager.touchEvents.onKeep?.Invoke(this);
		}

		private void OnExit()
		{
			manager.touchEvents.onExit?.Invoke(this);
		}

		private void OnRelease()
		{
			manager.DebugPrint("OnRelease " + fingerId);
			manager.touchEvents.onRelease?.Invoke(this);
		}

		private void OnBeginDrag()
		{
			manager.touchEvents.onBeginDrag?.Invoke(this);
		}

		private void OnDrag()
		{
			manager.touchEvents.onDrag?.Invoke(this);
		}

		private void OnTap()
		{
			manager.DebugPrint("OnTap " + fingerId);
			manager.touchEvents.onTap?.Invoke(this);
		}

		private void OnDoubleTap()
		{
			manager.touchEvents.onDoubleTap?.Invoke(this);
		}

		private void OnLongPress()
		{
			manager.touchEvents.onLongPress?.Invoke(this);
		}

		private void OnSwipe()
		{
			manager.DebugPrint("OnSwipe " + fingerId);
			manager.touchEvents.onSwipe?.Invoke(this);
		}

		private void OnCancel()
		{
			manager.touchEvents.onCancel?.Invoke(this);
		}
	}
}

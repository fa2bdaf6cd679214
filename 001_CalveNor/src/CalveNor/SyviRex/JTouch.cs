using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Unity serializes the public fields, including the RaycastHit struct. manager and hits2D are
	/// private, so they are not serialized.
	/// </summary>
	[Serializable]
	public class JTouch
	{
		/// <summary>
		/// Unity stores enum fields as their integer values, so reordering these members changes
		/// what saved data means.
		/// </summary>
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

		/// <summary>
		/// RaycastHit is a struct, so this field always holds a value even when nothing was hit.
		/// Check isOnGameObject first.
		/// </summary>
		public RaycastHit raycastInfo;

		public bool isOnGameObject;

		public bool objectPressed;

		public bool hasDragged;

		public bool hasLongPressed;

		public bool isDestroyed;

		public Transform objectTransform;

		public float touchTime;

		public float startTouchTime;

		public float endTouchTime;

		public float distanzaPercorsaWorld;

		public float distanzaPercorsaScreen;

		public bool inizializziato;

		private bool valueIsOnGameObjectDaSettare;

		private RaycastHit2D[] hits2D;

		/// <summary>
		/// Returns false as shown, independently of IsOverUI(), so the two can disagree.
		/// </summary>
		public bool isOverUI
		{
			get
			{
				bool result = default(bool);
				return result;
			}
		}

		public JTouchable GetTouchable()
		{
			return null;
		}

		public float VelocitaMediaScreen()
		{
			float result = default(float);
			return result;
		}

		public float VelocitaMediaWorld()
		{
			float result = default(float);
			return result;
		}

		private void Start()
		{
		}

		public void Update()
		{
		}

		/// <summary>
		/// With the default usaPosizioneWorld = false, the position is not treated as a world
		/// position.
		/// </summary>
		public void SetPosizioneVirtuale(Vector3 posizioneVirtuale, bool usaPosizioneWorld = false)
		{
		}

		private Vector3 GetPixelPosition()
		{
			return default(Vector3);
		}

		private Vector3 GetWorldPosition(bool usaPosizionePixelInCache = false, bool checkIfIsOnGameObject = false)
		{
			return default(Vector3);
		}

		private void SetIsOnGameObjectInCache(bool value)
		{
		}

		private void CheckIsOnGameObject()
		{
		}

		private void SetIsOnGameObject(bool value)
		{
		}

		public Vector3 GetScreenPosition(bool usaPosizionePixelInCache = false)
		{
			return default(Vector3);
		}

		public bool IsOverUI()
		{
			bool result = default(bool);
			return result;
		}

		public void Cancel()
		{
		}

		public void Destroy()
		{
		}

		private bool CheckDoubleTap()
		{
			bool result = default(bool);
			return result;
		}

		private TapInstance GetTapInstance()
		{
			return null;
		}

		private void OnPress()
		{
		}

		private void OnEnter()
		{
		}

		private void OnKeep()
		{
		}

		private void OnExit()
		{
		}

		private void OnRelease()
		{
		}

		private void OnBeginDrag()
		{
		}

		private void OnDrag()
		{
		}

		private void OnTap()
		{
		}

		private void OnDoubleTap()
		{
		}

		private void OnLongPress()
		{
		}

		private void OnSwipe()
		{
		}

		private void OnCancel()
		{
		}
	}
}

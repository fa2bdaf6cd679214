using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Unity serializes only the public fields here. The private manager is left out, so it is not
	/// restored with the rest.
	/// </summary>
	[Serializable]
	public class Gesture
	{
		private JTouchable manager;

		/// <summary>
		/// Both touches are serialized by value, so a gesture stores copies of its JTouch fields,
		/// not shared references.
		/// </summary>
		public JTouch touch_1;

		public JTouch touch_2;

		public GameObject gameObject;

		public float tempoGesture;

		public float tempoInizioGesture;

		public float tempoFineGesture;

		public float distanzaTocchiInizialeScreen;

		public float distanzaTocchiScreen;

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

		public JTouchable GetTouchable()
		{
			return null;
		}

		private void Start()
		{
		}

		public void Update()
		{
		}

		/// <summary>
		/// Returns 0 as shown, so rotazione and deltaRotazione read 0 unless set elsewhere.
		/// </summary>
		private float GetRotation()
		{
			float result = default(float);
			return result;
		}

		public void Destroy()
		{
		}

		public void Cancel()
		{
		}

		private void OnGestureBegin()
		{
		}

		private void OnPinchBegin()
		{
		}

		private void OnPinchChanged()
		{
		}

		private void OnPanBegin()
		{
		}

		private void OnPanChanged()
		{
		}

		private void OnRotateBegin()
		{
		}

		private void OnRotateChanged()
		{
		}

		private void OnGestureKeep()
		{
		}

		private void OnGestureEnd()
		{
		}

		private void OnGestureCancel()
		{
		}
	}
}

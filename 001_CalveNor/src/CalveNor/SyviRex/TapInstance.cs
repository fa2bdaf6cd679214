using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// tempoVita is private and not serialized by Unity, so it resets on reload.
	/// </summary>
	[Serializable]
	public class TapInstance
	{
		private JTouchable scriptManager;

		private float tempoVita;

		// Where the tap was, in pixels.
		public Vector3 posizione;

		public TapInstance(JTouchable scriptManager, Vector3 posizione)
		{
			this.scriptManager = scriptManager;
			this.posizione = posizione;
		}

		/// <summary>
		/// A tap waits for its second one only for the double-tap time.
		/// </summary>
		public void Update()
		{
			tempoVita += scriptManager.deltaTime;
			if (tempoVita > scriptManager.doubleTapTimeThreshold)
				scriptManager.DestroyTapInstance(this);
		}
	}
}

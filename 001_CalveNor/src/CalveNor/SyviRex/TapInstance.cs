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

		public void Update()
		{
		}
	}
}

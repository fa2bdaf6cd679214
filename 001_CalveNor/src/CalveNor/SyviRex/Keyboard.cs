using UnityEngine;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// Holds serialized key components and hint settings; behavior lives elsewhere.
	/// </summary>
	public class Keyboard : MonoBehaviour
	{
		[SerializeField]
		private KeyBase[] keys;

		private Language previousLanguage;

		public bool hasBackspace;

		public GameObject hintEffect;

		/// <summary>
		/// Hint timing values are floats, units not fixed here.
		/// </summary>
		public float initialHintDelay;

		public float hintStaggering;
	}
}

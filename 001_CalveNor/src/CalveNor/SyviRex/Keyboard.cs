using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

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

		// Where keys made at run time go, and what they are made from.
		public KeyBase keyPrefab;
		public Transform fixedContainer;

		/// <summary>
		/// Raised with the key each time one of the keys is tapped.
		/// </summary>
		public UnityEvent<KeyBase> onKeyTapped = new UnityEvent<KeyBase>();

		private void Awake()
		{
			if (keys == null || keys.Length == 0)
				keys = GetComponentsInChildren<KeyBase>(true);
			foreach (KeyBase key in keys)
				key.Tapped += k => onKeyTapped.Invoke(k);
		}

		/// <summary>
		/// The key showing the letter, in either case; null when there is none.
		/// </summary>
		public KeyBase GetKey(char c)
		{
			return keys.FirstOrDefault(k => k.Text != null && string.Equals(k.Text, c.ToString(), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Whether the submit (Return) key takes taps; null gives it back its usual state, enabled.
		/// </summary>
		public void SetCanSubmit(bool? canSubmit)
		{
			foreach (KeyBase key in keys.Where(k => k.KeyCode == KeyCode.Return))
				key.SetJBInteractable(canSubmit ?? true);
		}
	}
}

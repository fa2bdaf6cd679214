namespace CalveNor.NPlayers.Connect4
{
	using System;
	using UnityEngine;

	public class Connect4Pin : MonoBehaviour
	{
		public bool HasCollided;

		[SerializeField]
		private Transform hitPosition;

		[HideInInspector]
		public float HitEffectSize;

		internal Action AudioPlayAction;

		/// <summary>
		/// Unity calls this only when one of the colliding bodies has a Rigidbody2D.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D collision)
		{
		}
	}
}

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

		private Vector3 restPosition;

		/// <summary>
		/// The cell the pin falls to: it starts above it and settles there on its first landing.
		/// </summary>
		public void Initialize(Vector3 restPosition)
		{
			this.restPosition = restPosition;
			transform.position = new Vector3(restPosition.x, transform.position.y);
		}

		/// <summary>
		/// Unity calls this only when one of the colliding bodies has a Rigidbody2D.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (HasCollided)
				return;
			HasCollided = true;
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			body.velocity = Vector2.zero;
			body.bodyType = RigidbodyType2D.Kinematic;
			transform.position = restPosition;
			hitPosition.localScale = Vector3.one * HitEffectSize;
			hitPosition.gameObject.SetActive(true);
			AudioPlayAction?.Invoke();
		}
	}
}

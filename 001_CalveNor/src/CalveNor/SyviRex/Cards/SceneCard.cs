/*
 * Wraps a card value with front and back objects, a collider and a cover object, and exposes their
 * state as properties. Layouts and hands set Scale, IsRevealed, SortingOrder and CanInteract.
 * Scale and CardWidth are both relative to the serialized baseScale. Reveal changes can happen at
 * once, from inside a DOTween sequence, or after a coroutine delay.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex.Cards
{
	/// <summary>
	/// A card shown in the scene, with a front and a back side.
	/// </summary>
	public class SceneCard<TCard> : MonoBehaviour
		where TCard : struct
	{
		[FormerlySerializedAs("Front")]
		public GameObject front;

		[FormerlySerializedAs("Back")]
		public GameObject back;

		[FormerlySerializedAs("CoverTransition")]
		public JTransition coverTransition;

		[FormerlySerializedAs("CardCollider")]
		public BoxCollider2D cardCollider;

		/// <summary>
		/// Cached so the getter does not read back from renderers.
		/// </summary>
		private int sortingOrder;
		private readonly int idOffset;
		private TCard card;

		[FormerlySerializedAs("_baseScale")]
		[SerializeField] private float baseScale;

		/// <summary>
		/// Collider width in card units times baseScale; layouts multiply this by their own
		/// cardScale.
		/// </summary>
		public float CardWidth => cardCollider.size.x * baseScale;

		public bool IsRevealed
		{
			// Only the front is read, so the back is assumed to be its opposite.
			get => front.activeSelf;
			set
			{
				front.SetActive(value);
				back.SetActive(!value);
			}
		}

		public bool CanInteract
		{
			get => cardCollider.enabled;
			set => cardCollider.enabled = value;
		}

		public bool IsDimmed
		{
			get => coverTransition.gameObject.activeSelf;
			set => coverTransition.gameObject.SetActive(value);
		}

		public virtual int SortingOrder
		{
			get => sortingOrder;
			set
			{
				sortingOrder = value;
				// Includes inactive renderers so the hidden side keeps the same order when
				// flipped.
				foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(includeInactive: true))
					spriteRenderer.sortingOrder = value;
			}
		}

		/// <summary>
		/// The card value's hash plus idOffset gives the id.
		/// </summary>
		public virtual int CardId => idOffset + card.GetHashCode();

		public TCard Card
		{
			get => card;
			private set => card = value;
		}

		public float Scale
		{
			// Returns scale relative to baseScale, read from x only, and returns 0 when baseScale
			// is 0 to avoid dividing by zero.
			get => baseScale != 0f ? transform.localScale.x / baseScale : 0f;
			// z stays at 1 so only the card's face is scaled.
			set => transform.localScale = new Vector3(value * baseScale, value * baseScale, 1f);
		}

		public float BaseScale => baseScale;

		public TCard HandledCard => card;

		public void ShowFront() => IsRevealed = true;

		public void ShowBack() => IsRevealed = false;

		/// <summary>
		/// Shows the front or the back when the tween gets to it.
		/// </summary>
		public Tween Reveal(bool revealed)
		{
			// The flip happens when the sequence reaches the callback, so it can be appended or
			// inserted into a larger tween.
			return DOTween.Sequence().AppendCallback(() => IsRevealed = revealed);
		}

		public virtual void Initialize(TCard card, ScriptableObject settings)
		{
			Card = card;
		}

		public void SetRevealedIn(bool isRevealed, float delay)
		{
			StartCoroutine(SetRevealedInCo(isRevealed, delay));
		}

		private IEnumerator SetRevealedInCo(bool isRevealed, float delay)
		{
			// WaitForSeconds uses scaled time, so the flip pauses with the game.
			yield return new WaitForSeconds(delay);
			IsRevealed = isRevealed;
		}
	}
}

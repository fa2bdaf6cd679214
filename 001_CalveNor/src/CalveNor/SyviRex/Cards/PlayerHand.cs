/*
 * Keeps an ordered list of scene cards and lets the CardLayout on this GameObject position them.
 * Initialize must supply the CardAnimator before durations are computed. Awake finds the layout.
 * Taking cards removes them from the list, unparents them and, if any were found, lays out the
 * rest again. Placing cards adds them to the list and lays out the whole hand with staggered
 * delays, so existing cards may move too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex.Cards
{
	/// <summary>
	/// A hand of cards belonging to a player, arranged by the <see cref="CardLayout{TCard}"/> on the same GameObject.
	/// </summary>
	public class PlayerHand<TCard> : MonoBehaviour, ICardPlacement<TCard>
		where TCard : struct, IEquatable<TCard>
	{
		[FormerlySerializedAs("DealStaggerSeconds")]
		public float dealStaggerSeconds;

		protected CardAnimator<TCard> animator;
		protected CardLayout<TCard> layout;

		/// <summary>
		/// The list order is the order cards are handed to the layout.
		/// </summary>
		public List<SceneCard<TCard>> SceneCards { get; private set; } = new List<SceneCard<TCard>>();

		public virtual void Initialize(CardAnimator<TCard> cardAnimator)
		{
			animator = cardAnimator;
		}

		public bool HasSceneCard(TCard card)
		{
			return SceneCards.Exists(sceneCard => sceneCard.Card.Equals(card));
		}

		public virtual List<SceneCard<TCard>> TakeAllCards()
		{
			// Null entries are dropped. The hand is not laid out again because it ends up empty.
			List<SceneCard<TCard>> takenCards = SceneCards.Where(sc => sc != null).ToList();
			SceneCards.Clear();
			foreach (SceneCard<TCard> sceneCard in takenCards)
				sceneCard.transform.SetParent(null, worldPositionStays: true);

			return takenCards;
		}

		public virtual SceneCard<TCard> TakeSceneCard(TCard card)
		{
			SceneCard<TCard> takenCard = RemoveSceneCard(card);
			if (takenCard != null)
				ArrangeSceneCards(0f, null);

			return takenCard;
		}

		public virtual List<SceneCard<TCard>> TakeSceneCards(IEnumerable<TCard> cards)
		{
			List<SceneCard<TCard>> takenCards = new List<SceneCard<TCard>>();
			foreach (TCard card in cards)
			{
				SceneCard<TCard> takenCard = RemoveSceneCard(card);
				if (takenCard != null)
					takenCards.Add(takenCard);
			}

			// One layout pass after all removals, and only if something was found.
			if (takenCards.Count > 0)
				ArrangeSceneCards(0f, null);

			return takenCards;
		}

		public virtual float PlaceSceneCard(SceneCard<TCard> placedCard)
		{
			return PlaceSceneCards(new List<SceneCard<TCard>> { placedCard }, 0f);
		}

		public virtual float PlaceSceneCards(List<SceneCard<TCard>> placedCards, float delay)
		{
			SceneCards.AddRange(placedCards);
			ArrangeSceneCards(delay, null);
			// Uses the full hand count, because every card in the hand was just laid out again
			// with a stagger.
			return PlaceSceneCardsAnimationDuration(SceneCards.Count, delay);
		}

		public virtual float PlaceSceneCardsAnimationDuration(int nCards, float delay)
		{
			// For delay .5, stagger .2, 4 cards and MoveHalfTime .25 this gives .5 + .6 + .5 =
			// 1.6.
			return delay + dealStaggerSeconds * Mathf.Max(nCards - 1, 0) + animator.CardSettings.MoveHalfTime * 2f;
		}

		protected virtual void Awake()
		{
			layout = GetComponent<CardLayout<TCard>>();
		}

		/// <summary>
		/// Lays out all cards in this hand, staggering them from <paramref name="initialDelay"/>.
		/// Cards that start moving after a delay are added to <paramref name="delayedCards"/>, if given.
		/// Returns the delay following the last card.
		/// </summary>
		protected virtual float ArrangeSceneCards(float initialDelay, List<SceneCard<TCard>> delayedCards)
		{
			var transitions = new CardTransition<TCard>[SceneCards.Count];
			float delay = initialDelay;
			for (int k = 0; k < transitions.Length; ++k)
			{
				SceneCard<TCard> sceneCard = SceneCards[k];
				// A negative initialDelay is clamped to zero per card, but it still offsets the
				// following cards. With 0 start and .2 stagger, three cards get 0, .2, .4 and the
				// method returns .6.
				transitions[k] = new CardTransition<TCard>(sceneCard, noAnimate: false, Mathf.Max(delay, 0f))
				{
					sortOrder = sceneCard.SortingOrder
				};
				if (delay > 0f)
					delayedCards?.Add(sceneCard);
				delay += dealStaggerSeconds;
			}

			layout.Arrange(transitions);
			return delay;
		}

		protected SceneCard<TCard> RemoveSceneCard(TCard card)
		{
			// Only the first matching card is removed when duplicates exist.
			int index = SceneCards.FindIndex(sceneCard => sceneCard.Card.Equals(card));
			if (index < 0)
				return null;

			SceneCard<TCard> removedCard = SceneCards[index];
			SceneCards.RemoveAt(index);
			// The card keeps its world position after leaving the hand, so the caller can move it
			// from there.
			removedCard.transform.SetParent(null, worldPositionStays: true);
			return removedCard;
		}
	}
}

/*
 * Holds scene cards taken from a Pool and lays out newly placed cards through the CardLayout on
 * this GameObject. Initialize must run before cards are placed, since the returned duration reads
 * a MoveHalfTime field from the settings object. Placing lays out only the new cards, not the ones
 * already held. Taking removes and unparents cards without laying out again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex.Cards
{
	public class PooledCardPile<TCard> : MonoBehaviour, ICardPlacement<TCard> where TCard : struct, IEquatable<TCard>
	{
		[UnityEngine.Serialization.FormerlySerializedAs("DealStaggerSeconds")]
		public float dealStaggerSeconds = 0.4f;
		
		#region Dependency Injected

		protected CardAnimator<TCard> animator;

		#endregion

		#region Internal Serialized

		[UnityEngine.Serialization.FormerlySerializedAs("_keepActiveCount")]
		[SerializeField] protected int keepActiveCount = 1;

		#endregion

		#region Private Fields

		private Pool<SceneCard<TCard>> cardPool;
		/// <summary>
		/// Held only as a ScriptableObject; the MoveHalfTime field is read from it by reflection.
		/// </summary>
		private ScriptableObject cardSettings;

		#endregion

		#region Protected Fields

		protected CardLayout<TCard> layout;
		protected readonly List<SceneCard<TCard>> sceneCards = new List<SceneCard<TCard>>();

		#endregion

		public virtual void Initialize(Pool<SceneCard<TCard>> pool, ScriptableObject settings, CardAnimator<TCard> animator)
		{
			this.animator = animator;
			keepActiveCount = Mathf.Max(keepActiveCount, 0);
			cardPool = pool;
			cardSettings = settings;
		}

		public virtual void DestroyExistingCards()
		{
			// Hands every item the pool reports as active back to it without deactivating, then
			// forgets this pile's list.
			cardPool.ReturnAll(cardPool.ActiveItems, deactivate: false);
			sceneCards.Clear();
		}

		public virtual SceneCard<TCard> TakeSceneCard(TCard card)
		{
			int existingCard = sceneCards.FindIndex(sc1 => sc1.Card.Equals(card));
			// Returns null when no card matches; otherwise removes the first match.
			return existingCard == -1 ? null : TakeSceneCardWithTakeListIndex(card, existingCard);
		}

		public virtual List<SceneCard<TCard>> TakeSceneCards(IEnumerable<TCard> cardIds)
		{
			List<SceneCard<TCard>> foundCards = new List<SceneCard<TCard>>();
			foreach (var card in cardIds)
			{
				var foundMatch = sceneCards.FindIndex(c => c.Card.Equals(card));
				// Ids with no match are skipped, so the result can be shorter than the request.
				if (foundMatch < 0)
					continue;

				foundCards.Add(TakeSceneCardWithTakeListIndex(card, foundMatch));
			}

			return foundCards;
		}

		public virtual float PlaceSceneCard(SceneCard<TCard> placedCard)
		{
			return PlaceSceneCard(placedCard, 0f);
		}
		
		public float PlaceSceneCard(SceneCard<TCard> placedCard, float delay)
		{
			sceneCards.Add(placedCard);
			CardTransition<TCard>[] transitions =
			{
				new CardTransition<TCard>(placedCard, noAnimate: false, delay)
				{
					sortOrder = placedCard.SortingOrder
				},
			};

			Arrange(transitions);
			// The settings object needs a public instance float field MoveHalfTime. The single
			// card's time is the larger of stagger and half time, doubled, plus delay.
			return Mathf.Max(dealStaggerSeconds, (float)cardSettings.GetType().GetField("MoveHalfTime").GetValue(cardSettings)) * 2f * transitions.Length + delay;
		}
		
		public virtual float PlaceSceneCards(List<SceneCard<TCard>> placedCards, float delay)
		{
			float thisDelay = delay;
			var transitions = new CardTransition<TCard>[placedCards.Count];
			for (int j = 0; j < transitions.Length; ++j)
			{
				SceneCard<TCard> placedCard = placedCards[j];
				transitions[j] = new CardTransition<TCard>(placedCard, noAnimate: false, thisDelay)
				{
					 sortOrder = placedCard.SortingOrder
				};
				// Each new card starts one stagger later than the one before.
				thisDelay += dealStaggerSeconds;
				sceneCards.Add(placedCard);
			}

			Arrange(transitions);
			// With stagger .4, half time .3, 3 cards and delay .1 this gives .4 * 2 * 3 + .1 =
			// 2.5.
			return Mathf.Max(dealStaggerSeconds, (float)cardSettings.GetType().GetField("MoveHalfTime").GetValue(cardSettings)) * 2f * transitions.Length + delay;
		}

		protected virtual void Arrange(CardTransition<TCard>[] transitions)
		{
			layout.Arrange(transitions);
		}

		private void Awake()
		{
			layout = GetComponent<CardLayout<TCard>>();
		}

		private SceneCard<TCard> TakeSceneCardWithTakeListIndex(TCard card, int takeListIndex)
		{
			SceneCard<TCard> takenCard = sceneCards[takeListIndex];
			sceneCards.RemoveAt(takeListIndex);
			// The card keeps its world position after leaving the pile.
			takenCard.transform.SetParent(null, worldPositionStays: true);
			return takenCard;
		}
	}
}

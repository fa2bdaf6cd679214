using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex;
using CalveNor.SyviRex.Cards;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
	// Card Party's scene cards, hands and pool as the card controller uses them
	public static class CardPartyCards
	{
		// A pooled card shown as the card, named after it
		public static SceneCard<CpCard> Summon(this Pool<SceneCard<CpCard>> pool, CpCard card)
		{
			SceneCard<CpCard> sceneCard = pool.Instantiate();
			sceneCard.Initialize(card, ((CardPartyCard)sceneCard).Settings);
			sceneCard.name = card.ToString();
			return sceneCard;
		}

		public static float DrawCard(this PlayerHand<CpCard> hand, SceneCard<CpCard> sceneCard) => hand.PlaceSceneCard(sceneCard);

		// The card leaves the hand at once
		public static float Discard(this PlayerHand<CpCard> hand, SceneCard<CpCard> sceneCard)
		{
			hand.TakeSceneCard(sceneCard.HandledCard);
			return 0f;
		}

		// No card of the hand can be tapped
		public static void HideFromUse(this PlayerHand<CpCard> hand)
		{
			foreach (SceneCard<CpCard> sceneCard in hand.SceneCards)
				sceneCard.CanInteract = false;
		}

		extension(SceneCard<CpCard> sceneCard)
		{
			public Interactivity SceneInteractivity => new Interactivity(sceneCard);

			// Shown on the table, not back in the pool
			public bool VisibleHandingOut => sceneCard.gameObject.activeSelf;

			public void SetSortingOrder(int order) => sceneCard.SortingOrder = order;
		}

		// Whether a card answers taps: all of it, or the user's input
		public readonly struct Interactivity
		{
			readonly SceneCard<CpCard> sceneCard;

			public Interactivity(SceneCard<CpCard> sceneCard) => this.sceneCard = sceneCard;

			public Interactivity User => this;

			public void AllInteraction(bool on) => sceneCard.CanInteract = on;

			public void Input(bool on) => sceneCard.CanInteract = on;
		}
	}
}

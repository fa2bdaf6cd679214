using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex.Cards;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
	public class CardPartyCardAnimator : CardAnimator<CpCard>
	{
		// The card leaves one pile or hand for another; returns the time of its move
		public float TransferCards(ICardPlacement<CpCard> from, ICardPlacement<CpCard> to, SceneCard<CpCard> sceneCard)
		{
			from.TakeSceneCard(sceneCard.HandledCard);
			return to.PlaceSceneCard(sceneCard);
		}

		// The card on top of the discard pile goes under the card coming onto it
		public void SetupDiscardCard(SceneCard<CpCard> topCard)
		{
			if (topCard != null) topCard.SortingOrder -= 1;
		}
	}
}

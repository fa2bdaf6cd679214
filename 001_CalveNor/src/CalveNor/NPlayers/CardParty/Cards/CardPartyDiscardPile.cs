using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using System.Collections.Generic;

namespace CalveNor.NPlayers.CardParty.Cards
{
    /// <summary>
    /// Discard pile that leaves card transforms where they land, because Arrange does nothing.
    /// </summary>
    public class CardPartyDiscardPile : PooledCardPile<CpCard>
    {
        /// <summary>
        /// Always returns the default value, null, whatever is on the pile.
        /// </summary>
        public CardPartyCard TopCard => default;

        public override float PlaceSceneCard(SceneCard<CpCard> placedCard)
        {
            return base.PlaceSceneCard(placedCard);
        }

        public override float PlaceSceneCards(List<SceneCard<CpCard>> placedCards, float delay)
        {
            return base.PlaceSceneCards(placedCards, delay);
        }

        protected override void Arrange(CardTransition<CpCard>[] transitions)
        {
            // No transform arrangement
        }
    }
}

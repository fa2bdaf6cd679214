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
        /// The card on top of the pile; null while the pile is empty.
        /// </summary>
        public CardPartyCard TopCard => sceneCards.Count > 0 ? (CardPartyCard)sceneCards[^1] : null;

        public SceneCard<CpCard> Peek => TopCard;

        // The sorting order just above the pile's cards
        public int TemporaryIndex => sceneCards.Count + 1;

        public UnityEngine.Vector3 RestingPosition => transform.position;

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

using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
    /// <summary>
    /// Draw pile whose place and take overrides return 0 or null and never call the base pile.
    /// </summary>
    public class CardPartyDrawPile : PooledCardPile<CpCard>
    {
        [SerializeField] private int _sortOrderAnimationBoost;
        [SerializeField] private GameObject[] _pileCards;
        private int _cardCount;

        public void SetCardCount(int count)
        { }

        /// <summary>
        /// Zero means no animation time is reported to callers waiting on the placement.
        /// </summary>
        public override float PlaceSceneCard(SceneCard<CpCard> placedCard)
        {
            return 0;
        }

        public override float PlaceSceneCards(List<SceneCard<CpCard>> placedCards, float delay)
        {
            return 0;
        }

        /// <summary>
        /// Callers get null for any card, so they must handle a missing scene card.
        /// </summary>
        public override SceneCard<CpCard> TakeSceneCard(CpCard card)
        {
            return null;
        }

        public override List<SceneCard<CpCard>> TakeSceneCards(IEnumerable<CpCard> cardIds)
        {
            return null;
        }

        private void UpdatePileCards()
        { }
    }
}

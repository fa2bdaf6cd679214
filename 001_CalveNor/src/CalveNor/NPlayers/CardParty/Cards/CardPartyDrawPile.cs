using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
    /// <summary>
    /// Draw pile: scene cards as the base pile, plus pile cards shown for the count left.
    /// </summary>
    public class CardPartyDrawPile : PooledCardPile<CpCard>
    {
        [SerializeField] private int _sortOrderAnimationBoost;
        [SerializeField] private GameObject[] _pileCards;
        private int _cardCount;

        public void SetCardCount(int count)
        {
            _cardCount = count;
            UpdatePileCards();
        }

        public override float PlaceSceneCard(SceneCard<CpCard> placedCard)
        {
            return base.PlaceSceneCard(placedCard);
        }

        public override float PlaceSceneCards(List<SceneCard<CpCard>> placedCards, float delay)
        {
            return base.PlaceSceneCards(placedCards, delay);
        }

        public override SceneCard<CpCard> TakeSceneCard(CpCard card)
        {
            return base.TakeSceneCard(card);
        }

        public override List<SceneCard<CpCard>> TakeSceneCards(IEnumerable<CpCard> cardIds)
        {
            return base.TakeSceneCards(cardIds);
        }

        // One pile card shows per card left, as far as there are pile cards
        private void UpdatePileCards()
        {
            for (int i = 0; i < _pileCards.Length; i++)
            {
                _pileCards[i].SetActive(i < _cardCount);
            }
        }
    }
}

using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
    /// <summary>
    /// Draw pile: scene cards as the base pile, plus pile cards shown for the count left.
    /// </summary>
    public class CardPartyDrawPile : PooledCardPile<CpCard>, ICpCardComponent
    {
        // A tap on the pile is a tap on no card
        public CardPartyCard Card => null;

        public Vector3 RestingPosition => transform.position;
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

        // The pile is shuffled where it lies, in one stagger step
        public float Shuffle(Vector3 position)
        {
            transform.position = position;
            return dealStaggerSeconds;
        }

        // The cards go from the pile to the shuffler's hand
        public float SortOutWithShuffler(CpCard[] cards, CardPartyPlayerHand shuffler)
        {
            return shuffler.PlaceSceneCards(TakeSceneCards(cards), 0f);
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

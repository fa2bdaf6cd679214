/*
 * A player's hand of card-party cards, which needs a CardPartyCardLayout on the same object. Its
 * take and place overrides pass straight through to PlayerHand. TransferToSceneHand chains them:
 * it takes every card here, places the whole list into the other hand with no stagger delay, and
 * returns that hand's placement time. LastCardEffectEnabled records the last state SetLastCardFx
 * applied.
 */
using CalveNor.SyviRex.Cards;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.NPlayers.CardParty.StagingShared.Cards;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
    [RequireComponent(typeof(CardPartyCardLayout))]
    public class CardPartyPlayerHand : PlayerHand<CpCard>
    {
        public bool LastCardEffectEnabled;

        // The user's own seat, whose cards are shown in the user's hand
        public bool IsHidden;

        // All of this hand's cards go to the other hand
        public float TransferToSceneHand(PlayerHand<CpCard> hand)
        {
            return hand.PlaceSceneCards(TakeAllCards(), 0f);
        }

        public override List<SceneCard<CpCard>> TakeAllCards()
        {
            return base.TakeAllCards();
        }

        public override SceneCard<CpCard> TakeSceneCard(CpCard card)
        {
            return base.TakeSceneCard(card);
        }

        public override List<SceneCard<CpCard>> TakeSceneCards(IEnumerable<CpCard> cards)
        {
            return base.TakeSceneCards(cards);
        }

        public override float PlaceSceneCard(SceneCard<CpCard> placedCard)
        {
            return base.PlaceSceneCard(placedCard);
        }

        public override float PlaceSceneCards(List<SceneCard<CpCard>> placedCards, float delay)
        {
            return base.PlaceSceneCards(placedCards, delay);
        }

        private void SetLastCardFx(bool shouldShow)
        {
            LastCardEffectEnabled = shouldShow;
            // Each scene card here must be a CardPartyCard, as the cast throws
            // InvalidCastException otherwise.
            foreach (SceneCard<CpCard> sceneCard in SceneCards)
            {
                ((CardPartyCard)sceneCard).ShowLastCardFx(shouldShow);
            }
        }
    }
}

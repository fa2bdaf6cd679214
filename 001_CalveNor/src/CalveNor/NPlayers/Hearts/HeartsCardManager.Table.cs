/*
 * Sets up the card manager for one table and moves cards out of hands: a played card into the
 * trick, or the user's passed cards to a pass placement. Init must run first, because both moves
 * use the hands it stores and the card width it derives. Each move updates the card lists of the
 * hand and the target before it animates, then plays the move sound.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.NPlayers.Hearts.Placements;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    // The card manager's work for one table (HeartsShared): builds with HeartsShared.
    public partial class HeartsCardManager
    {
        private HeartsShared _table;

        public void Init(HeartsPlayerHand[] hands, HeartsShared hs)
        {
            _hands = hands;
            _table = hs;
            baseCardScale = cardPrefab.transform.localScale.x;
            // The card width in world units is the collider width times the prefab scale, so 2 ×
            // 0.5 gives 1.
            CardWidth = cardPrefab.GetComponent<BoxCollider>().size.x * baseCardScale;
            deck = new HeartsCard[52];
            sfxSubsystem = hs.gameObject.GetComponent<HeartsSfxSubsystem>() ?? hs.gameObject.AddComponent<HeartsSfxSubsystem>();
            sfxSubsystem.Initialize(fxSettings);
        }

        // The played card leaves its hand for the seat's spot in the trick, face up.
        public float PutCardIntoTrick(HsPlayedCard played, HeartsShared hs)
        {
            HeartsPlayerHand hand = _hands[(int)played.Player];
            HeartsCard card = CardFromId(played.CardId);
            hand.Cards.Remove(played.CardId);
            KeepInPlay.Add(card);
            HeartsTrickPlacement trickPlacement = hs.GetComponentInChildren<HeartsTrickPlacement>();
            trickPlacement.Cards.Add(played.CardId);
            Transform trick = trickPlacement.transform;
            // Each seat's card lands one card width from the trick centre, in the direction of
            // that seat's hand.
            Vector3 spot = trick.position + (hand.transform.position - trick.position).normalized * CardWidth;
            float seconds = MoveRotateScaleReveal(card, spot, trick.rotation, 1f, true);
            hand.AdjustCardsAnimated();
            PlayMoveCardsSfx(1);
            return seconds;
        }

        // The user's passed cards go to the pass placement of the user's recipient.
        public void TransferCardsToPassPlacement(List<HsCardId> cards, HeartsShared hs)
        {
            // Takes the first pass placement that is not a pass selection.
            HeartsPassPlacement placement = hs.GetComponentsInChildren<HeartsPassPlacement>().First(p => !(p is HeartsPassSelection));
            foreach (HsCardId id in cards)
            {
                _hands[(int)HeartsShared.UserPlayerId].Cards.Remove(id);
            }
            // Only the list's first three cards go to the placement.
            placement.SetPassCardsAnimated((cards[0], cards[1], cards[2]), 0f);
            PlayMoveCardsSfx(cards.Count);
        }
    }
}

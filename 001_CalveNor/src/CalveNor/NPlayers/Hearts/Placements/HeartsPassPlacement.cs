// Hearts/Placements/HeartsPassPlacement.cs
using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.Placements
{
    /// <summary>
    /// Lays pass cards out one per slot: card i goes to cardLocs[i] with the placement's rotation,
    /// so cardLocs needs an entry for every card.
    /// </summary>
    public class HeartsPassPlacement : HeartsCardPlacement
    {
        public Transform[] cardLocs;
        /// <summary>Preview from AI / sequence, or after local selection.</summary>
        public float SetPassCardsAnimated((HsCardId First, HsCardId Second, HsCardId Third) pass, float delay)
        {
            // Clearing first makes the new trio replace the previous ids instead of joining them.
            Clear();

            var cards = new List<HsCardId> { pass.First, pass.Second, pass.Third };
            // AddCardsAnimated calls the override below, so the three spawned cards fly to their
            // slots together.
            return AddCardsAnimated(cards, delay);
        }

        protected override float AnimateCardsToPlacement(List<HsCardId> cardIds, float delay, bool simultaneous)
        {
            int n = cardIds.Count;
            var cardList = cardIds.Select(cardManager.CardFromId).ToList();
            float retVal = 1.75f;
            for (int i = 0; i < n; ++i)
            {
                var card = cardList[i];
                float myDelay;
                if (simultaneous)
                {
                    myDelay = delay;
                }
                else
                {
                    myDelay = delay;
                    // Staggered cards start 0.15 s apart; the result follows the same rule as the
                    // base placement and is at least 1.75 s.
                    delay += 0.15f;
                }
                var pos = cardLocs[i].position;
                var rot = transform.rotation;
                float duration = AnimateCardTo(card, baseSortingOrder, pos, rot, myDelay, curve: this.GetAnimationCurve());
                retVal = Mathf.Max(retVal, duration + delay);
            }
            return retVal;
        }
    }
}

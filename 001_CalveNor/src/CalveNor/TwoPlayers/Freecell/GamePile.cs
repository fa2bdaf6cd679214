/*
 * Implements a tableau column. An empty column takes any card, and a non-empty one takes a card of
 * the other colour that is one rank below its top. Grab lifts the chosen card with everything
 * stacked on it, capped by the controller's drag limit, then checks for a win. Insert adds score
 * and, like Return, animates the cards into their stepped places through the shared
 * MoveCardsToStackPosition before the win check. Highlight lights the border and each card's
 * Interactable.
 */
using CalveNor.TwoPlayers.Solitaire;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
    public class GamePile : Pile
    {
        public override bool IsGamePile() => true;
        /// <summary>
        /// If the chain from the chosen card is longer than the drag limit, the start moves up so
        /// that only the top maxGrab cards leave. For example, with 8 cards, chosen index 2 and a
        /// limit of 4, remainCount is 6 and grabLoc becomes 4, so cards 4 to 7 are taken.
        /// </summary>
        public override List<Card> Grab(CalveNor.TwoPlayers.Solitaire.CardInfo info)
        {
            int grabLoc = cards.FindIndex(c => c.info.number == info.number && c.info.suit == info.suit);
            int remainCount = cards.Count - grabLoc;
            int maxGrab = FreecellController.instance.GetMaximumDragChainLength(remainCount);

            if (remainCount > maxGrab)
            {
                int remainingToGrab = remainCount - maxGrab;
                grabLoc += remainingToGrab;
            }

            var grabbedCards = this.cards.GetRange(grabLoc, this.cards.Count - grabLoc);
            // The grabbed range always runs to the top, so removing from the end once per copied
            // card drops exactly that range.
            for (int i = 0; i < grabbedCards.Count; i++)
            { this.cards.RemoveAt(cards.Count - 1); }
            GrabbedCards.AddRange(grabbedCards);

            CheckWin();
            return grabbedCards;
        }

        float lastAppliedVerticalDistance = 80 - 53;
        public override void Insert(List<Card> cards, bool checkAutoMoveAfter)
        {
            FreecellController.instance.InstantiateCoroutine(InsertRoutine(cards, checkAutoMoveAfter));
        }
        /// <summary>
        /// 27 units per card after the first: 3 cards give -387 - 2 * 27 = -441, and an empty
        /// column gives 0.
        /// </summary>
        public float GetVerticalDistanceForStackSize(int numCards)
        {
            Debug.LogWarning(new System.Diagnostics.StackTrace());
            Debug.LogWarning($"ST CALCULATE X: {index} {(numCards == 0 ? 0f : -450f + ((index + 1) * 80f) - ((numCards-1) * lastAppliedVerticalDistance))}");
            return numCards == 0 ? 0f : -387f - (numCards - 1) * lastAppliedVerticalDistance;
        }
        IEnumerator InsertRoutine(List<Card> cards, bool checkAutoMoveAfter)
        {
            FreecellController.instance.AddScore(4);

            yield return StartCoroutine(MoveCardsToStackPosition(cards));
            CheckWin();
        }
        public override void Return(List<Card> cards, bool checkAutoMoveAfter)
        {
            StartCoroutine(ReturnRoutine(cards));
        }
        private IEnumerator ReturnRoutine(List<Card> cards)
        {
            yield return StartCoroutine(MoveCardsToStackPosition(cards));
            CheckWin();
        }
        public override bool CanPlaceHere(CalveNor.TwoPlayers.Solitaire.CardInfo info)
        {
            return CanPlaceHere(info, false);
        }
        public bool CanPlaceHere(CalveNor.TwoPlayers.Solitaire.CardInfo info, bool isUserDrag)
        {
            // A red 8 on top accepts a black 7, but not a red 7 or a black 6.
            if (cards.Count == 0)
                return true;
            var top = cards.Last();
            return top.info.IsRed != info.IsRed && top.info.number - 1 == info.number;
        }

        public override void Highlight(bool state)
        {
            // An unchanged state returns before either the border or the cards are touched.
            if (H == state)
                return;
            Debug.Log($"{this.PileType}{this.index} is highlight {state}");
            // When turning off, the border stays lit if the controller's grabbed card is among
            // this column's GrabbedCards.
            if (state == true || (state == false && !GrabbedCards.Any(g => g.info.Equals(FreecellController.instance.grabbed.info))))
            { // only unhighlight if you are not hovering over a card on the new tableau
                HighlightBorder(state && FreecellController.instance.grabbed != null);
            }
            try
            { // Try to highlight the entire tableau if required
                foreach (var card in cards)
                {
                    if (card.TryGetComponent<Interactable>(out var current))
                        current.Animate(state);
                }
            }
            catch (Exception e) { Debug.LogError(e); }
        }

        /// <summary>
        /// Ends at once while the pile's own layout animation runs; otherwise it only waits delay
        /// seconds.
        /// </summary>
        public IEnumerator AnimateRoutine(float delay = 0.0f)
        {
            if (SelfAnimating) yield break;
            yield return new WaitForSeconds(delay);
        }
    }
}

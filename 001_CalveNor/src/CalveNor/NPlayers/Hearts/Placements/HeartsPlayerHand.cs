/*
 * Lays a player's hand out as a fan sorted by From(), with standout ids lifted along the
 * placement's up axis and given sorting orders above the rest. Passing drops the outgoing ids,
 * records them as standouts and brings incoming cards in through AddCardsAnimated, which sorts and
 * re-fans the whole hand. Discards fly face down to discardLoc, are stashed when the last one
 * lands, and the remaining cards then re-fan. SortCards fixes the id order and sorting orders, and
 * AnimateCardsToPlacement then works out each card's slot and tilt.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.Placements
{
    public class HeartsPlayerHand : HeartsCardPlacement
    {
        public const int MaxHandSize = HsGame.TrickMax;

        public HsPlayerId playerId;
        /// <summary>
        /// Step along world X between neighbouring cards in the fan.
        /// </summary>
        public float cardOffset = 15;
        public Transform discardLoc;
        /// <summary>
        /// Distance standout cards are lifted along the placement's up axis.
        /// </summary>
        public float standOutOffset = 30;

        private readonly List<HsCardId> _standouts = new();

        public List<HsCardId> StandOutCards => _standouts;

        public HsPlayerId GetPlayerId() => playerId;

        public override void Clear()
        {
            base.Clear();
            _standouts.Clear();
        }

        /// <summary>Marks which hand cards are the selected pass trio (drives sorting, standout pops, and tilt layout).</summary>
        public void AddStandOut(HsPassCards passCards)
        {
            // Replaces any earlier standouts with only the set slots of passCards, sorted by
            // From(); an all-empty pass leaves none.
            _standouts.Clear();
            bool hasSending = passCards._1.HasValue || passCards._2.HasValue || passCards._3.HasValue;
            if (hasSending)
            {
                if (passCards._1.HasValue)
                    _standouts.Add(HsCard.ToHsCardId(passCards._1.Value));
                if (passCards._2.HasValue)
                    _standouts.Add(HsCard.ToHsCardId(passCards._2.Value));
                if (passCards._3.HasValue)
                    _standouts.Add(HsCard.ToHsCardId(passCards._3.Value));
                _standouts.Sort(static (x, y) => x.From().CompareTo(y.From()));
            }
        }

        /// <summary>Pass <c>sending</c> from selection and <c>receiving</c> from AI (or placeholder while awaiting).</summary>
        public float PassCardsAnimated(
            HsPassCards sending,
            HsPassCards receiving,
            float delay)
        {
            var outgoing = new List<HsCardId>();
            if (sending._1.HasValue)
                outgoing.Add(HsCard.ToHsCardId(sending._1.Value));
            if (sending._2.HasValue)
                outgoing.Add(HsCard.ToHsCardId(sending._2.Value));
            if (sending._3.HasValue)
                outgoing.Add(HsCard.ToHsCardId(sending._3.Value));
            // Removal is by value, so ids not in the hand are skipped.
            foreach (var cardId in outgoing)
            {
                Cards.Remove(cardId);
            }
            // The outgoing ids are no longer in Cards when they become standouts, so the fan does
            // not lift them, but SortCards still gives their card objects orders from 100.
            AddStandOut(sending);
            var incoming = new List<HsCardId>();
            if (receiving._1.HasValue)
                incoming.Add(HsCard.ToHsCardId(receiving._1.Value));
            if (receiving._2.HasValue)
                incoming.Add(HsCard.ToHsCardId(receiving._2.Value));
            if (receiving._3.HasValue)
                incoming.Add(HsCard.ToHsCardId(receiving._3.Value));
            // Only the set slots of receiving are spawned; the returned time covers re-laying the
            // whole hand.
            var gotDuration = AddCardsAnimated(incoming, delay);
            return gotDuration;
        }

        /// <summary>
        /// Unlike adds, this re-lay is staggered 0.15 s per card from the left.
        /// </summary>
        public float AdjustCardsAnimated()
        {
            SortCards();
            return AnimateCardsToPlacement(Cards, 0f, false);
        }

        /// <summary>
        /// Returns the latest stagger delay plus the longest move, e.g. three cards moving 1.2 s
        /// from delay 0 start at 0, 0.07 and 0.14 and the result is 1.34.
        /// </summary>
        public virtual float AnimateDiscards(IEnumerable<HsCardId> cardIds, float delay)
        {
            // Cards that stay and are not standouts get sorting orders from baseSortingOrder in
            // hand order before the discards leave.
            var removedSorted = Cards.Except(_standouts).ToList();
            var list = cardIds.Select(cardManager.CardFromId).ToList();
            foreach (var card in list)
            {
                removedSorted.Remove(card.cellId);
            }
            for (int i = 0; i < removedSorted.Count; i++)
                cardManager.SetSortingOrder(cardManager.CardFromId(removedSorted[i]), i + baseSortingOrder);

            var tempCards = new List<HeartsCard>();
            foreach (var cardId in cardIds)
            {
                Cards.Remove(cardId);
                var card = cardManager.CardFromId(cardId);
                tempCards.Add(card);
                card.transform.position = transform.position;
                card.transform.rotation = transform.rotation;
                card.transform.localScale = transform.localScale * cardScale;
                // Each discard jumps to the hand's position face down and goes onto the Foreground
                // layer with orders 1075, 1076 and so on, which AnimateCardTo also turns into its
                // arc height.
                card.FlipFace(false);
                card.sortingGroup.sortingLayerName = "Foreground";
                card.sortingOrder = 1075 + tempCards.Count - 1;
            }

            var discardDelays = new List<float>();
            var moveDurations = new List<float>();
            for (int i = 0; i < tempCards.Count; i++)
            {
                var card = tempCards[i];
                var discardDelay = delay + i * 0.07f;
                var moveDuration = AnimateCardTo(card, card.sortingOrder, discardLoc.localPosition, Quaternion.identity, discardDelay, curve: this.GetAnimationCurve());
                discardDelays.Add(discardDelay);
                moveDurations.Add(moveDuration);
            }

            float maxDelay = discardDelays.Count > 0 ? discardDelays.Max() : delay;
            float lastEnd = discardDelays.Count > 0 ? discardDelays.Select((d, i) => d + moveDurations[i]).Max() : delay;
            // Cards are stashed when the last discard lands, and then the
            // remaining hand closes the gap.
            DOTween.Sequence().InsertCallback(lastEnd, () =>
            {
                foreach (var card in tempCards)
                    cardManager.StashCard(card);
                // The re-layout goes through a second zero-time sequence, so it runs from a later
                // DOTween update rather than inside the stash callback.
                DOTween.Sequence().InsertCallback(0, () => AnimateCardsToPlacement(Cards, 0f, false));
            });

            float moveMaxDuration = moveDurations.Count > 0 ? moveDurations.Max() : 0f;
            return maxDelay + moveMaxDuration;
        }

        /// <summary>
        /// Orders ids by From(); standouts get sortingOrder 100, 101, 102 and the rest count up
        /// from baseSortingOrder, e.g. with base 0 and ten other cards those get 0 to 9.
        /// </summary>
        protected override void SortCards()
        {
            Cards.Sort(static (x, y) => x.From().CompareTo(y.From()));
            if (StandOutCards.Count > 0)
            {
                StandOutCards.Sort(static (x, y) => x.From().CompareTo(y.From()));
                var standoutRank = 100;
                foreach (var cardId in StandOutCards)
                {
                    var card = cardManager.CardFromId(cardId);
                    card.sortingOrder = standoutRank;
                    standoutRank++;
                }
            }
            var sortedCards = new List<HeartsCard>();
            foreach (var cardId in Cards)
            {
                if (StandOutCards.Contains(cardId))
                    continue;
                var card = cardManager.CardFromId(cardId);
                sortedCards.Add(card);
            }
            for (int i = 0; i < sortedCards.Count; i++)
                cardManager.SetSortingOrder(sortedCards[i], i + baseSortingOrder);
        }

        /// <summary>
        /// Gives each card its index as sorting order, which AnimateCardTo applies over SortCards'
        /// values; the list is sized from Cards, so cardIds must not be longer.
        /// </summary>
        protected override float AnimateCardsToPlacement(List<HsCardId> cardIds, float delay, bool simultaneous)
        {
            var sortingOrders = new List<int>();
            for (var i = 0; i < Cards.Count; i++)
            {
                sortingOrders.Add(i);
            }
            return AnimateCardsToPlacement(cardIds, delay, simultaneous, sortingOrders);
        }

        protected virtual float AnimateCardsToPlacement(List<HsCardId> cardIds, float delay, bool simultaneous, List<int> sortingOrders)
        {
            var n = cardIds.Count;
            var cardList = cardIds.Select(cardManager.CardFromId).ToList();
            var retVal = 1.75f;
            // Cards are centred on the placement: with five cards halfSpacing is 2, so with
            // cardOffset 15 the first sits 30 units left tilted +8 degrees and the last 30 right
            // tilted -8.
            var halfSpacing = (n - 1) / 2f;
            for (var i = 0; i < n; ++i)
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
                    delay += 0.15f;
                }
                var pos = transform.position;
                pos += new Vector3((i - halfSpacing) * cardOffset, 0f, 0f);
                var rot = transform.rotation;
                rot *= Quaternion.Euler(0f, 0f, (i - halfSpacing) * -4);
                if (_standouts.Contains(cardList[i].cellId))
                {
                    pos += transform.up * standOutOffset;
                }
                var duration = AnimateCardTo(card, sortingOrders[i], pos, rot, myDelay, curve: this.GetAnimationCurve());
                retVal = Mathf.Max(retVal, duration + delay);
            }
            return retVal;
        }

        /// <summary>
        /// Moves one card toward the world origin with its current sorting order and returns the
        /// longest of its tween durations, delay excluded.
        /// </summary>
        private float AnimateDiscard(HeartsCard card, float delay)
        {
            AnimateCardTo(card, card.sortingOrder, Vector3.zero, Quaternion.identity, delay);
            return card.transform.DOGetTweens().Duration().Value;
        }
    }
}

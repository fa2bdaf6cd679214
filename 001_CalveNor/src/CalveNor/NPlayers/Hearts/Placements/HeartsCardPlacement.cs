// Hearts/Placements/HeartsCardPlacement.cs
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts.Placements
{
    /// <summary>
    /// Keeps an ordered list of card ids for one spot on the table and moves the matching card
    /// objects there with DOTween; subclasses choose the order through SortCards and the layout
    /// through AnimateCardsToPlacement.
    /// </summary>
    public class HeartsCardPlacement : MonoBehaviour
    {
        public bool isHandRevealed;
        public int baseSortingOrder;
        public float cardScale;
        public HeartsCardManager cardManager;
        private readonly List<HsCardId> _cardIds = new();

        /// <summary>
        /// The getter hands out the live list and the setter discards any value, so the list only
        /// changes through that reference, which subclasses use directly.
        /// </summary>
        public List<HsCardId> Cards { get => _cardIds; set { } }

        public virtual void Clear()
        {
            _cardIds.Clear();
        }

        public float AddCardAnimated(HsCardId chardId)
        {
            return AddCardsAnimated(new List<HsCardId> { chardId }, 0);
        }
        // this is for teleporting new cards back into the hand, like from the pass or stand out logic.
        public void AddCardsTeleported(List<HsCardId> cardIds)
        {
            if (cardIds == null || cardIds.Count == 0) return;

            // 1. Update logical state first
            _cardIds.AddRange(cardIds);

            // 2. Sort the logical hand array
            SortCards();

            // 3. Instantiate and teleport the new cards visually
            for (int idx = 0; idx < cardIds.Count; idx++)
            {
                // Extract the logical position and order calculated above
                var newCard = cardManager.SpawnCard(isHandRevealed, baseSortingOrder, cardIds[idx]);
                // The hand is already sorted, so each new card's order is its index in it, e.g. a
                // card that sorts third gets 2; IndexOf takes the first match, so a repeated id
                // reuses that index.
                newCard.sortingOrder = _cardIds.IndexOf(cardIds[idx]);
                newCard.transform.position = transform.position;
                newCard.transform.rotation = transform.rotation;
                newCard.transform.localScale = transform.localScale * cardScale;
            }
        }

        /// <summary>
        /// Spawns the new cards at the placement, adds their ids and sorts, then animates every id
        /// in the list, not only the new ones, so cards already here re-lay out too.
        /// </summary>
        public float AddCardsAnimated(List<HsCardId> cardIds, float delay)
        {
            var tempNewCards = cardIds.Select(cardManager.SpawnCard).ToList();
            foreach (var card in tempNewCards)
            {
                card.transform.position = transform.position;
                card.transform.rotation = transform.rotation;
                card.transform.localScale = transform.localScale * cardScale;
                card.FlipFace(isHandRevealed);
                cardManager.SetSortingOrder(card, baseSortingOrder);
                cardManager.SetSortingParent(card, true);
            }
            _cardIds.AddRange(cardIds);
            SortCards();
            // The temporary sorting set on the new cards is cleared only after SortCards has run.
            tempNewCards.ForEach(c => cardManager.ClearSorting(c, false));
            return AnimateCardsToPlacement(_cardIds, delay, true);
        }

        protected virtual void SortCards()
        {
        }
        // animation
        protected virtual float AnimateCardsToPlacement(List<HsCardId> cardIds, float delay, bool simultaneous)
        {
            // Every card goes to the same point; when staggered each starts 0.15 s after the last
            // and the result adds the running delay, e.g. three cards from 0 start at 0, 0.15 and
            // 0.30, the sum is 0.45 + 1.2 = 1.65, and the floor of 1.75 is returned.
            int n = cardIds.Count;
            var cardList = cardIds.Select(cardManager.CardFromId).ToList();
            float retVal = 1.75f;
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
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
                    delay += 0.15f;
                }
                float duration = AnimateCardTo(card, baseSortingOrder, pos, rot, myDelay);
                retVal = Mathf.Max(retVal, duration + delay);
            }
            return retVal;
        }
        /// <summary>
        /// Reparents the card keeping its world pose, converts the world target to local space and
        /// runs separate X, Y, Z, rotation and scale tweens; the returned time is the longest tween
        /// without its delay, which callers add.
        /// </summary>
        protected float AnimateCardTo(HeartsCard card, int sortingOrder, Vector3 position, Quaternion rotation, float delay, AnimationCurve curve = default)
        {
            // Higher sorting orders arc higher: order 2 gives depth 40, so the card peaks 120
            // local units above the target.
            int depth = sortingOrder * 20;
            card.transform.SetParent(transform, true);
            position = transform.InverseTransformPoint(position);
            cardManager.SetSortingOrder(card, sortingOrder);
            // Stops tweens left by an earlier move without completing them, so the new ones start
            // from where the card is now.
            card.transform.DOKill(false);
            // Finished tweens are kept on the transform so DOGetTweens below can still read their
            // durations; the next call's DOKill removes them.
            card.transform
                .DOLocalMoveX(position.x, 1.2f)
                .SetAutoKill(false)
                .SetEase(curve, Ease.InOutCubic)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    cardManager.ClearSorting(card);
                });

            // Two yoyo loops bring the card back to its starting height after 0.8 s, so the
            // completion tween is what settles it on the target height, 1.2 s in total like the X
            // move.
            card.transform.DOLocalMoveY(position.y + 80 + depth, 0.4f)
            .SetAutoKill(false)
            .SetEase(Ease.OutQuad)
            .SetDelay(delay)
            .SetLoops(2, LoopType.Yoyo)
            .OnComplete(() => card.transform.DOLocalMoveY(position.y, 0.4f));
            
            card.transform.DOLocalMoveZ(position.z, 0.8f)
            .SetAutoKill(false)
            .SetEase(curve, Ease.InOutCubic)
            .SetDelay(delay);

            card.transform.DORotate(rotation.eulerAngles, 0.8f)
            .SetAutoKill(false)
            .SetEase(Ease.InOutCubic)
            .SetDelay(delay);

            card.transform.DOScale(transform.localScale * cardScale, 0.8f)
                .SetAutoKill(false)
                .SetEase(Ease.InOutCubic)
                .SetDelay(delay);

            return card.transform.DOGetTweens().Duration().Value;
        }

        /// <summary>
        /// Same pattern with no sorting change or arc: one full local move, the rotation, and a
        /// scale of five times the placement's localScale, logging the duration before returning
        /// it.
        /// </summary>
        protected float AnimateCardTo(HeartsCard card, Vector3 position, Quaternion rotation, float delay, AnimationCurve curve = default)
        {
            card.transform.SetParent(transform, true);
            position = transform.InverseTransformPoint(position);
            card.transform.DOKill(false);
            card.transform
                .DOLocalMove(position, 1.2f)
                .SetAutoKill(false)
                .SetEase(curve, Ease.InOutCubic)
                .SetDelay(delay);
            
            card.transform.DOLocalMoveZ(position.z, 0.8f)
            .SetAutoKill(false)
            .SetEase(curve, Ease.InOutCubic)
            .SetDelay(delay);

            card.transform.DORotateQuaternion(rotation, 0.8f)
            .SetAutoKill(false)
            .SetEase(Ease.InOutCubic)
            .SetDelay(delay);

            card.transform.DOScale(transform.localScale * 5, 0.8f)
            .SetAutoKill(false)
            .SetEase(Ease.InOutCubic)
            .SetDelay(delay);

            card.transform.DOGetTweens().Duration().Log("Duration");
            return card.transform.DOGetTweens().Duration().Value;
        }
    }

    internal static class HeartsTweenExtensions
    {
        /// <summary>Uses <paramref name="curve"/> when set, otherwise <paramref name="fallback"/>.</summary>
        public static T SetEase<T>(this T tween, AnimationCurve curve, Ease fallback) where T : Tween
        {
            // A null curve, as from a default argument, falls back to the given ease.
            return curve == null ? tween.SetEase(fallback) : tween.SetEase(curve);
        }

        /// <summary>
        /// When the FX settings give no curve, SetEase uses its fallback ease.
        /// </summary>
        public static AnimationCurve GetAnimationCurve(this HeartsCardPlacement placement) => placement.cardManager.FxSettings.moveCardCurve;

        // The time the last of the tweens ends.
        public static float? Duration(this List<Tween> tweens) => tweens.Count == 0 ? 0f : tweens.Max(t => t.Duration());

        public static float? Log(this float? value, string label)
        {
            Debug.Log(label + ": " + value);
            return value;
        }
    }
}

/*
 * Owns one card object per card id, 52 in all, stored by id in one array. It builds them from a
 * prefab, hides them when they are off the table, and drives their position, rotation, scale and
 * draw order with DOTween tweens timed by the fx settings. Initialize records the prefab's base
 * scale, which later scale calls multiply, and the curve time used for half a move, then spawns
 * every card at one pose and hides it. Dealing gives each hand its cards with a delay that grows
 * seat by seat. Cards in KeepInPlay stay put when the rest go back to the dealer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.NPlayers.Hearts.Placements;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    [CreateAssetMenu(fileName = "HeartsCardManager", menuName = "CalveNor/Hearts/CardManager")]
    public partial class HeartsCardManager : ScriptableObject
    {
        /// <summary>
        /// Template cloned once for each card id.
        /// </summary>
        [SerializeField] private HeartsCard cardPrefab;

        [SerializeField] private HeartsFxSettings fxSettings;
        public HeartsFxSettings FxSettings => fxSettings;

        private HeartsSfxSubsystem sfxSubsystem;

        /// <summary>
        /// Indexed by (int)HsCardId; a slot is filled the first time SpawnCard asks for that id.
        /// </summary>
        private HeartsCard[] deck;

        public IEnumerable<HeartsCard> Deck => deck;

        /// <summary>
        /// The prefab's x scale; every scale argument below is a multiplier of this value.
        /// </summary>
        private float baseCardScale;
        public float CardWidth { get; private set; }
        /// <summary>
        /// The time on moveCardCurve at which the curve reaches 0.5, worked out once in Initialize.
        /// </summary>
        public float TOfHalfMoveByDistance { get; private set; }

        // The table's hands by seat (South, West, North, East).
        private HeartsPlayerHand[] _hands;

        // Cards held on the table while a play resolves.
        public List<HeartsCard> KeepInPlay { get; } = new List<HeartsCard>();

        public void Initialize(Vector2 position, Quaternion rotation)
        {
            baseCardScale = cardPrefab.transform.localScale.x;
            // Needs fxSettings to be assigned, since the search reads moveCardCurve.
            TOfHalfMoveByDistance = FindMoveDistanceOnCurve(0.5f);
            // Ids 0 to 51 are cast straight to HsCardId, one card per id; each is then hidden
            // until it is dealt.
            for (int i = 0; i < 52; i++)
            {
                HeartsCard card = SpawnCard((HsCardId)i);
                card.transform.SetPositionAndRotation(position, rotation);
                StashCard(card);
            }
        }

        public void Deinitialize()
        {
            Demolish();
        }

        /// <summary>
        /// Destroys every card object, then leaves 52 empty slots so the next SpawnCard builds
        /// fresh copies from the prefab.
        /// </summary>
        public void Demolish()
        {
            // A deck that was never built is read as an empty array, so this works before
            // Initialize too.
            foreach (HeartsCard card in deck ?? new HeartsCard[0])
            {
                if (card != null)
                {
                    Destroy(card.gameObject);
                }
            }
            deck = new HeartsCard[52];
            KeepInPlay.Clear();
        }

        // Each hand receives its dealt cards, one seat after another from the dealer's left.
        public void DealCards(HsPlayerId dealer, Dictionary<HsPlayerId, List<HsCardId>> dealtCards)
        {
            foreach (HeartsPlayerHand hand in _hands)
            {
                // Counts seats clockwise from the dealer's left. With dealer 0, hand 1 gets
                // (1-0+3)%4 = 0 and deals first, while the dealer's own hand gets 3 and deals
                // last. Adding 3 before the modulo keeps the result non-negative, as in (0-1+3)%4
                // = 2.
                int seat = ((int)hand.GetPlayerId() - (int)dealer + 3) % 4;
                hand.Clear();
                // Each hand's start is delayed by seat * delayBetweenPlayerDeal; a hand whose id
                // is missing from dealtCards makes the dictionary lookup throw.
                hand.AddCardsAnimated(dealtCards[hand.GetPlayerId()].ToList(), seat * fxSettings.delayBetweenPlayerDeal);
            }
            // Asks for 52 sounds, but the sfx subsystem caps how many actually play at maxSounds.
            PlayMoveCardsSfx(52);
        }

        /// <summary>
        /// Hides every spawned card that is not in KeepInPlay and stops its tweens.
        /// </summary>
        public void TeleportCardsToDealer()
        {
            foreach (HeartsCard card in deck.Where(c => c != null && !KeepInPlay.Contains(c)))
            {
                StashCard(card);
            }
        }

        /// <summary>
        /// Coroutine: plays the move sound, waits one move duration so tweens started elsewhere can
        /// finish, then hides the cards. It starts no movement itself.
        /// </summary>
        public IEnumerator TransferCardsToDealer2()
        {
            PlayMoveCardsSfx();
            yield return new WaitForSeconds(fxSettings.moveCardDuration);
            TeleportCardsToDealer();
        }

        public void PlayMoveCardsSfx(int nCards = 10)
        {
            sfxSubsystem.PlayCardMoveSfx(nCards);
        }

        /// <summary>
        /// Returns null for an id that has not been spawned since the last Demolish.
        /// </summary>
        public HeartsCard CardFromId(HsCardId cardId)
        {
            return deck[(int)cardId];
        }

        /// <summary>
        /// Builds the card on first request and reuses it after that; in either case it reactivates
        /// the card, which undoes StashCard.
        /// </summary>
        public HeartsCard SpawnCard(HsCardId cardId)
        {
            deck ??= new HeartsCard[52];
            if (deck[(int)cardId] == null)
            {
                deck[(int)cardId] = Instantiate(cardPrefab);
                deck[(int)cardId].name = cardId.ToHsCard().suit + " " + cardId.ToHsCard().rank;
                deck[(int)cardId].CardId = cardId;
            }
            deck[(int)cardId].gameObject.SetActive(true);
            return deck[(int)cardId];
        }

        /// <summary>
        /// Face and sorting order are set after activation, so a reused card doesn't keep its old
        /// face or order.
        /// </summary>
        public HeartsCard SpawnCard(bool revealed, int sortingOrder, HsCardId cardId)
        {
            HeartsCard card = SpawnCard(cardId);
            card.FlipFace(revealed);
            SetSortingOrder(card, sortingOrder);
            return card;
        }

        public void SetSortingOrder(HeartsCard card, int sortingOrder)
        {
            // The order is also stored on the card so that ClearSorting can put it back later.
            card.sortingOrder = sortingOrder;
            card.sortingGroup.sortingOrder = sortingOrder;
        }

        // A moving card draws in the Foreground layer, over the cards at rest.
        public void SetSortingParent(HeartsCard card, bool foreground)
        {
            card.sortingGroup.sortingLayerName = foreground ? "Foreground" : "Default";
        }

        /// <summary>
        /// Moves the card back to the Default layer; with keepOrder false the group order drops to
        /// 0, but the stored card.sortingOrder is left unchanged.
        /// </summary>
        public void ClearSorting(HeartsCard card, bool keepOrder = true)
        {
            SetSortingParent(card, false);
            card.sortingGroup.sortingOrder = keepOrder ? card.sortingOrder : 0;
        }

        // Takes a card off the table until it is dealt again.
        public void StashCard(HeartsCard card)
        {
            // Passing false stops tweens where they are, without jumping to their end values, so a
            // hidden card doesn't keep moving.
            card.transform.DOKill(false);
            card.gameObject.SetActive(false);
        }

        public void CancelAnimations(HsCardId card)
        {
            CardFromId(card).transform.DOKill(false);
        }

        /// <summary>
        /// The face flips at once, not after the delay. The three tweens share one delay and one
        /// duration, and the return value is the time at which they all finish: a delay of 0.2 with
        /// a duration of 0.3 returns 0.5.
        /// </summary>
        public float MoveRotateScaleReveal(HeartsCard card, Vector3 position, Quaternion rotation, float scale,
            bool revealed, float delay = 0.0f, AnimationCurve curve = null)
        {
            card.FlipFace(revealed);
            MoveCard(card, position, curve).SetDelay(delay);
            RotateCard(card, rotation, fxSettings.moveCardDuration, curve).SetDelay(delay);
            ScaleCard(card, scale, fxSettings.moveCardDuration, curve).SetDelay(delay);
            return delay + fxSettings.moveCardDuration;
        }

        public Tweener MoveCard(HeartsCard card, Vector3 position, float duration, AnimationCurve curve)
        {
            return card.transform.DOMove(position, duration).SetEase(curve, Ease.InOutCubic);
        }

        public Tweener MoveCard(HeartsCard card, Vector3 position, AnimationCurve curve)
        {
            return MoveCard(card, position, fxSettings.moveCardDuration, curve);
        }

        public Tweener RotateCard(HeartsCard card, Quaternion rotation, float duration, AnimationCurve curve)
        {
            return card.transform.DORotateQuaternion(rotation, duration).SetEase(curve, Ease.InOutCubic);
        }

        public Tweener ScaleCard(HeartsCard card, float scale, float duration, AnimationCurve curve)
        {
            // The target is relative to the prefab's size, so a scale of 1 returns the card to its
            // spawned size.
            return card.transform.DOScale(baseCardScale * scale, duration).SetEase(curve, Ease.InOutCubic);
        }

        public void ScaleCardImmediate(HeartsCard card, float scale)
        {
            // Sets the scale uniformly on all axes with no tween.
            card.transform.localScale = Vector3.one * (baseCardScale * scale);
        }

        // The deck in rows from the top left, centred on center.
        public void LayoutCards(Vector2 center, int columns, int rows, float columnSpacing, float rowSpacing)
        {
            // Stops at whichever runs out first, the deck or the grid cells.
            for (int i = 0; i < deck.Length && i < columns * rows; i++)
            {
                // i % columns is the column and i / columns (integer division) is the row. With 4
                // columns, 2 rows and spacing 1, i = 0 lands at (-1.5, 0.5) and i = 5 at (-0.5,
                // -0.5). The Vector2 result sets z to 0.
                Vector2 offset = new Vector2((i % columns - (columns - 1) / 2f) * columnSpacing, ((rows - 1) / 2f - i / columns) * rowSpacing);
                deck[i].transform.position = center + offset;
            }
        }

        /// <summary>
        /// Bisection over [0,1], which assumes the curve rises across that range. Ten halvings
        /// leave a bracket 1/1024 wide, and its midpoint is returned; for a linear curve and a
        /// target of 0.5 the result is about 0.5.
        /// </summary>
        private float FindMoveDistanceOnCurve(float target, int iterations = 10)
        {
            // Halves the range each step: the time at which the move curve reaches target.
            float low = 0f, high = 1f;
            for (int i = 0; i < iterations; i++)
            {
                float mid = (low + high) / 2f;
                // A value still below the target means the crossing lies later, so the lower bound
                // moves up.
                if (fxSettings.moveCardCurve.Evaluate(mid) < target)
                {
                    low = mid;
                }
                else
                {
                    high = mid;
                }
            }
            return (low + high) / 2f;
        }
    }
}

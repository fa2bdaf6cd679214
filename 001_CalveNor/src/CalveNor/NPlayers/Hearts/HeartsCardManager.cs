using System.Collections.Generic;
using DG.Tweening;
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    /// <summary>
    /// Project asset that owns the deck and drives card tweens with DOTween; Initialize and
    /// Deinitialize bracket its use.
    /// </summary>
    [CreateAssetMenu(fileName = "HeartsCardManager", menuName = "CalveNor/Hearts/CardManager")]
    public class HeartsCardManager : ScriptableObject
    {
        [SerializeField] private HeartsCard cardPrefab;

        /// <summary>
        /// Timing, curves and sound settings shared with the sound subsystem and the game flow.
        /// </summary>
        [SerializeField] private HeartsFxSettings fxSettings;
        public HeartsFxSettings FxSettings => fxSettings;

        private HeartsSfxSubsystem sfxSubsystem;

        private HeartsCard[] deck;

        public IEnumerable<HeartsCard> Deck => deck;

        /// <summary>
        /// Scale recorded before any tween, so later scale values are relative to it.
        /// </summary>
        private float baseCardScale;
        public float CardWidth { get; private set; }
        /// <summary>
        /// Cached curve parameter for half of a move, derived from distance.
        /// </summary>
        public float TOfHalfMoveByDistance { get; private set; }

        public void Initialize(Vector2 position, Quaternion rotation)
        {
        }

        public void Deinitialize()
        {
        }

        public void PlayMoveCardsSfx(int nCards = 10)
        {
        }

        public HeartsCard CardFromId(HsCardId cardId)
        {
            return deck[(int)cardId];
        }

        public HeartsCard SpawnCard(HsCardId cardId)
        {
            deck ??= new HeartsCard[52];
            if (deck[(int)cardId] == null)
            {
                deck[(int)cardId] = Instantiate(cardPrefab);
                deck[(int)cardId].name = cardId.ToString();
                deck[(int)cardId].CardId = cardId;
            }
            deck[(int)cardId].gameObject.SetActive(true);
            return deck[(int)cardId];
        }

        public HeartsCard SpawnCard(bool revealed, int sortingOrder, HsCardId cardId)
        {
            HeartsCard card = SpawnCard(cardId);
            card.FlipFace(revealed);
            SetSortingOrder(card, sortingOrder);
            return card;
        }

        public void SetSortingOrder(HeartsCard card, int sortingOrder)
        {
            card.sortingOrder = sortingOrder;
            card.sortingGroup.sortingOrder = sortingOrder;
        }

        // A moving card draws in the Foreground layer, over the cards at rest.
        public void SetSortingParent(HeartsCard card, bool foreground)
        {
            card.sortingGroup.sortingLayerName = foreground ? "Foreground" : "Default";
        }

        public void ClearSorting(HeartsCard card, bool keepOrder = true)
        {
            SetSortingParent(card, false);
            card.sortingGroup.sortingOrder = keepOrder ? card.sortingOrder : 0;
        }

        // Takes a card off the table until it is dealt again.
        public void StashCard(HeartsCard card)
        {
            card.transform.DOKill(false);
            card.gameObject.SetActive(false);
        }

        public void CancelAnimations(HsCardId card)
        {
        }

        /// <summary>
        /// Returns a float rather than a tween so callers can wait on or chain from the returned
        /// value.
        /// </summary>
        public float MoveRotateScaleReveal(HeartsCard card, Vector3 position, Quaternion rotation, float scale,
            bool revealed, float delay = 0.0f, AnimationCurve curve = null)
        {
            return default;
        }

        public Tweener MoveCard(HeartsCard card, Vector3 position, float duration, AnimationCurve curve)
        {
            return default;
        }

        public Tweener MoveCard(HeartsCard card, Vector3 position, AnimationCurve curve)
        {
            return default;
        }

        public Tweener RotateCard(HeartsCard card, Quaternion rotation, float duration, AnimationCurve curve)
        {
            return default;
        }

        public Tweener ScaleCard(HeartsCard card, float scale, float duration, AnimationCurve curve)
        {
            return default;
        }

        public void ScaleCardImmediate(HeartsCard card, float scale)
        {
        }

        public void LayoutCards(Vector2 center, int columns, int rows, float columnSpacing, float rowSpacing)
        {
        }

        /// <summary>
        /// Searches the curve numerically; more iterations give a finer result at more cost.
        /// </summary>
        private float FindMoveDistanceOnCurve(float target, int iterations = 10)
        {
            return default;
        }
    }
}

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

        public HeartsCard GetCardById(HsCardId cardId)
        {
            return default;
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

/*
 * An inspector-edited asset that holds the timings, animation curves and sound parameters for
 * moving cards and playing their sounds. The card manager reads the deal stagger, the move curve
 * and the move duration. The sfx subsystem reads the move sound and the limits on concurrent
 * sounds.
 */
using static JTransition;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
    [CreateAssetMenu(fileName = "HeartsFxSettings", menuName = "CalveNor/Hearts/FxSettings")]
    public class HeartsFxSettings : ScriptableObject
    {
        /// <summary>
        /// Kept private and exposed read-only as DelayBetweenCardDeal.
        /// </summary>
        [Header("Dealing and Card Animations")] [SerializeField]
        private float dealDuration;

        /// <summary>
        /// Multiplied by the seat index when dealing, so each seat starts this much later than the
        /// previous one.
        /// </summary>
        [Tooltip("How much time between dealing cards to each player")]
        public float delayBetweenPlayerDeal;

        [Tooltip("The tween curve used to move a card")]
        public AnimationCurve moveCardCurve;

        /// <summary>
        /// Also used as the wait in TransferCardsToDealer2 and as the duration added into the time
        /// that MoveRotateScaleReveal returns.
        /// </summary>
        [Tooltip("Duration of an individual card tween while doing a big move")]
        public float moveCardDuration;

        [Tooltip("The tween curve used to discard cards")]
        public AnimationCurve discardCurve;

        [Header("SFX Settings")][Tooltip("Sound FX played when a card is moved")]
        public SoundParameters cardMoveSfx;

        [Tooltip("Settings for sound FX played at the same time")]
        public MultiSfxSettings multiSfxSettings;

        /// <summary>
        /// All values are in seconds; these defaults apply when a new asset is created and are
        /// replaced by whatever is saved in it.
        /// </summary>
        [Header("Game Flow Timing")]
        public float secondsToDealOneCard = 0.05f;
        public float secondsToLerpCardToPlacement = 0.3f;
        public float secondsToStaggerCardsReachingPlacement = 0.1f;
        public float secondsForDudeStatusChange = 1f;
        public float secondsForCardFadeOut = 0.2f;
        public float secondsToWaitForAiDecisionArt = 0.5f;
        public float secondsToWaitForCardLift = 0.25f;
        public float secondsForAnnouncerDisplay = 1f;

        public float DelayBetweenCardDeal => dealDuration;

        [System.Serializable]
        public struct MultiSfxSettings
        {
            [Tooltip("Max sounds to play concurrently")]
            public int maxSounds;

            [Tooltip("Delay before starting a concurrent sound")]
            public float delay;

            [Tooltip("Weight applied to a sounds volume if another sound is playing")]
            public float volumeWeight;
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Memory
{
    /// <summary>
    /// Runs the memory round: deals the cards, tracks whose turn it is and keeps the picks made
    /// this turn.
    /// </summary>
    public class MemoryController : LevelController
    {
        /// <summary>
        /// A single static reference, so only one controller should be live in a scene at a time.
        /// </summary>
        public static MemoryController instance;
        [Header("References")]
        public List<MemoryCard> cards;
        [SerializeField] List<Sprite> pictures;
        [SerializeField] Camera cam;
        [SerializeField] Transform redLeavePoint;
        [SerializeField] Transform blueLeavePoint;
        public Transform leftPoint;
        public Transform rightPoint;
        [Header("Game Configuration")]
        [SerializeField] int numCardsEasy;
        [SerializeField] int numCardsMedium;
        [SerializeField] int numCardsHard;
        [SerializeField] float cardTripTime;
        /// <summary>
        /// Public so that cards can read the flip timing and scale from the controller.
        /// </summary>
        [SerializeField] public float cardFlipTime;
        [SerializeField] public float cardFlipScale;
        [SerializeField] float timeBetweenCards;
        [SerializeField] AnimationCurve cardEnterCurve;
        [SerializeField] float timeLookingFlippedCards;
        [SerializeField] float timeToAllowTapAfterYourTurn;
        [SerializeField] float timeBetweenFlipAndFly;
        [SerializeField] float delayForBotToFlipCards;
        [SerializeField] float maxCardAngle;
        [SerializeField] float backgroundChangeColorTime;
        /// <summary>
        /// Public so that cards can read which way they enter the table.
        /// </summary>
        public bool cardsStartInMiddle;
        [Header("Score Animation")]
        [SerializeField] float scaleAfterMatch;
        /// <summary>
        /// The time and curve fields below are public so that cards can drive their own score
        /// animation with them.
        /// </summary>
        public float timeToGoMiddle;
        public AnimationCurve curveToGoMiddle;
        public float timeToLeaveScreen;
        public AnimationCurve curveToLeaveScreen;
        [Header("Audios")]
        [SerializeField] AudioClip cardFlyAudio;
        [SerializeField] AudioClip cardFlyAfterScoreAudio;
        [SerializeField] AudioClip cardFlipAudio;
        [SerializeField] AudioClip scoreAudio;
        /// <summary>
        /// Plain class rather than a component, so the controller owns it and it does not exist in
        /// the scene.
        /// </summary>
        MemoryBot bot;
        Player turn;
        /// <summary>
        /// Holds the cards picked in the current turn.
        /// </summary>
        public List<MemoryCard> chosenCards;

        public void PlayCardFlipAudio()
        {
        }
        
        void Awake()
        {
        }

        public override void Initialize()
        {
			
        }

        /// <summary>
        /// Overrides the LevelController start, so this is not Unity's own message hook.
        /// </summary>
        public override void Start()
        {
        }

        public void AddCard(MemoryCard card)
        {
            
        }

        public void RemoveCard(MemoryCard card)
        {
            
        }

        IEnumerator StartGameRoutine()
        {
            return null;
        }

        IEnumerator ChangeBackgroundColor()
        {
            return null;
        }
        
        bool HasCardsMovedOut()
        {
            return false;
        }

        bool CheckMovedOutPictures()
        {
            return false;
        }

        bool CheckGameState()
        {
			return false;
        }
    }
}

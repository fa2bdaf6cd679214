/*
 * Runs a two-player memory match: Initialize trims the table to the difficulty's card count,
 * StartGameRoutine deals shuffled pairs, and each turn collects two picks through AddCard, which
 * MemoryCard calls when it flips. CheckCardsRoutine then scores a match and sends the pair off, or
 * turns a miss back and passes the turn, before reopening taps or, when Blue is a bot, starting
 * BotTurnRoutine. The static instance and the public timing and curve fields are read by
 * MemoryCard during its animations, and canTap gates human picks throughout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SFXController = CalveNor.NPlayers.SFXController;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Random = System.Random;

namespace CalveNor.TwoPlayers.Memory
{
    public class MemoryController : LevelController
    {
        /// <summary>
        /// Set in Awake; cards reach the controller only through it.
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
        public bool cardsStartInMiddle;
        [Header("Score Animation")]
        [SerializeField] float scaleAfterMatch;
        public float timeToGoMiddle;
        public AnimationCurve curveToGoMiddle;
        public float timeToLeaveScreen;
        public AnimationCurve curveToLeaveScreen;
        [Header("Audios")]
        [SerializeField] AudioClip cardFlyAudio;
        [SerializeField] AudioClip cardFlyAfterScoreAudio;
        [SerializeField] AudioClip cardFlipAudio;
        [SerializeField] AudioClip scoreAudio;
        MemoryBot bot;
        Player turn;
        /// <summary>
        /// Picks of the current turn, in the order they were turned; cleared once the pair is
        /// judged.
        /// </summary>
        public List<MemoryCard> chosenCards;

        public void PlayCardFlipAudio()
        {
            SFXController.PlaySound(cardFlipAudio);
        }
        
        void Awake()
        {
            instance = this;
            bot = new MemoryBot();
        }

        public override void Initialize()
        {
            base.Initialize();
            isVsComputer = gameView.IsPlayerBot(Player.Blue);
            SetControlliCPU(isVsComputer);

            // Example: with 20 cards placed in the scene and Easy set to 12, the last 8 are
            // destroyed; a setting above the placed count leaves the table as it is.
            int numCards = difficultySetting == Difficulty.Easy ? numCardsEasy : difficultySetting == Difficulty.Medium ? numCardsMedium : numCardsHard;
            while (cards.Count > numCards)
                RemoveCard(cards[cards.Count - 1]);

            turn = gameView.GetNextStartingPlayer();
            StartCoroutine(StartGameRoutine());
        }

        public override void Start()
        {
            base.Start();
        }

        public void AddCard(MemoryCard card)
        {
            chosenCards.Add(card);
            if (chosenCards.Count < 2)
                return;

            // Two picks close the turn: no more taps until the pair is judged.
            canTap = false;
            StartCoroutine(CheckCardsRoutine());
        }

        public void RemoveCard(MemoryCard card)
        {
            cards.Remove(card);
            Destroy(card.gameObject);
        }

        IEnumerator StartGameRoutine()
        {
            canTap = false;
            chosenCards.Clear();

            // Two cards per picture, shuffled over the table.
            Random random = new Random();
            // i / 2 gives 0, 0, 1, 1, 2, 2 for six cards, and ordering by random keys shuffles
            // them; pictures must hold at least one sprite per id.
            List<int> ids = new List<int>();
            for (int i = 0; i < cards.Count; i++)
                ids.Add(i / 2);
            ids = ids.OrderBy(id => random.Next()).ToList();

            StartCoroutine(ChangeBackgroundColor());
            gameView.ChangeTurn(turn);

            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].ID = ids[i];
                cards[i].SetPicture(pictures[ids[i]]);
                // Each card gets a tilt between -maxCardAngle and maxCardAngle.
                cards[i].JoinTable(cardEnterCurve, cardTripTime, (float)(random.NextDouble() * 2 - 1) * maxCardAngle);
                SFXController.PlaySound(cardFlyAudio);
                yield return new WaitForSeconds(timeBetweenCards);
            }
            // The extra cardTripTime lets the last card land before anyone may pick.
            yield return new WaitForSeconds(cardTripTime);

            // Human picks are open in a two-human game, or on Red's turn against the bot;
            // otherwise Blue is the bot and plays.
            canTap = !isVsComputer || turn == Player.Red;
            if (!canTap)
                StartCoroutine(BotTurnRoutine());
        }

        /// <summary>
        /// Judges the two picks once they are face up: a match scores and leaves the table, and the
        /// same player goes on; a miss turns back and the turn passes.
        /// </summary>
        IEnumerator CheckCardsRoutine()
        {
            // Waits for the second card's flip to finish before judging.
            yield return new WaitForSeconds(cardFlipTime);
            // The bot remembers both cards even on a match; RemoveAll below forgets them again.
            bot.AddAllCards(chosenCards);

            if (CheckMovedOutPictures())
            {
                yield return new WaitForSeconds(timeBetweenFlipAndFly);
                bot.RemoveAll(chosenCards);
                IncreasePlayerScore(turn, 1, false);
                SFXController.PlaySound(scoreAudio);
                SFXController.PlaySound(cardFlyAfterScoreAudio);
                Vector2 leavePoint = (turn == Player.Red ? redLeavePoint : blueLeavePoint).position;
                for (int i = 0; i < chosenCards.Count; i++)
                {
                    // MoveOut comes first so the cards can no longer be picked or counted as
                    // unseen while they fly.
                    chosenCards[i].MoveOut();
                    chosenCards[i].LeaveTable(i == 0, turn, Vector2.one * scaleAfterMatch, leavePoint);
                }
                chosenCards.Clear();
                // Waits out the pair's flight before checking for the end of the game; on a
                // finished game taps stay closed.
                yield return new WaitForSeconds(timeToGoMiddle + timeToLeaveScreen);
                if (CheckGameState())
                    yield break;
            }
            else
            {
                yield return new WaitForSeconds(timeLookingFlippedCards);
                foreach (MemoryCard card in chosenCards)
                    card.Hide();
                chosenCards.Clear();
                turn = turn == Player.Red ? Player.Blue : Player.Red;
                gameView.ChangeTurn(turn);
                StartCoroutine(ChangeBackgroundColor());
                // A short pause before the next player's picks open.
                yield return new WaitForSeconds(timeToAllowTapAfterYourTurn);
            }

            canTap = !isVsComputer || turn == Player.Red;
            if (!canTap)
                StartCoroutine(BotTurnRoutine());
        }

        IEnumerator BotTurnRoutine()
        {
            // The bot's two cards are chosen at once, and each is shown after
            // delayForBotToFlipCards; Show(true) bypasses canTap, which stays false during the
            // bot's turn.
            foreach (MemoryCard card in bot.GetBotCards())
            {
                yield return new WaitForSeconds(delayForBotToFlipCards);
                card.Show(true);
            }
        }

        IEnumerator ChangeBackgroundColor()
        {
            Color from = cam.backgroundColor;
            // The target colour is read from turn when the routine starts, so callers set turn
            // first.
            Color to = turn == Player.Red ? gameView.redBackgroundColor : gameView.blueBackgroundColor;
            for (float time = 0f; time < backgroundChangeColorTime; time += Time.deltaTime)
            {
                cam.backgroundColor = Color.Lerp(from, to, time / backgroundChangeColorTime);
                yield return null;
            }
            cam.backgroundColor = to;
        }
        
        bool HasCardsMovedOut()
        {
            // Cards that finished leaving are already out of the list, and TrueForAll is true on
            // an empty list.
            return cards.TrueForAll(card => card.movedOut);
        }

        bool CheckMovedOutPictures()
        {
            // Assumes exactly two picks, as AddCard only starts judging at two.
            return chosenCards[0].ID == chosenCards[1].ID;
        }

        /// <summary>
        /// Once every card has left the table the one with more pairs wins; equal pairs is a draw.
        /// </summary>
        bool CheckGameState()
        {
            if (!HasCardsMovedOut())
                return false;

            // Equal scores end the game with no winner passed.
            if (GetPlayerScore(Player.Red) == GetPlayerScore(Player.Blue))
                GameFinished();
            else
                GameFinished(GetPlayerWithHighestScore());
            return true;
        }
    }
}

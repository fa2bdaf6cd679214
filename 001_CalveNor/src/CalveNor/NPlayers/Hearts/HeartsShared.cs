/*
 * Drives a Hearts table scene: it turns taps into card passes or plays, runs each round as a state
 * machine, and paces card animations, AI turns and result popups with coroutines. A game begins
 * through StartGame or StartGameFrom. These reset the placements, bind the model's HandOf to the
 * seat hands and enter StartingNewRound. SetGameState then deals, optionally runs pass selection,
 * and hands each turn to StartNextPlayerTurnInCo, which takes the user's click or an AI move, puts
 * the card into the trick and either leads the next trick or completes the round. The current
 * GameState in _state decides which clicks count, while _game, _userPlayerState and the
 * seat-ordered _allHands array are shared by every step. Awake must build _allHands before Start
 * or any round uses it, and Update ignores input until a game exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

namespace CalveNor.NPlayers.Hearts
{
    using CalveNor.Shared.NPlayers;
    using Core;
    using Placements;
    using UI;

    public partial class HeartsShared : MonoBehaviour
    {
        /// <summary>
        /// The seat treated as the local user; StartRound, OnClick and StartNextPlayerTurnInCo all
        /// compare against it.
        /// </summary>
        public static readonly HsPlayerId UserPlayerId = HsPlayerId.South;

        [SerializeField, Header("_____ Game Rules _____")]
        private int _targetScore = 100;

        [SerializeField, Header("_____ UI and Card Placements _____")]
        private JTransition heartsBrokenNotification;

        /// <summary>
        /// Used both for the hearts-broken notification and as the wait before the first trick when
        /// no passing happens.
        /// </summary>
        [SerializeField] private float secondsToShowNotification;

        [SerializeField, Space(8)] private HeartsCardPlacement dealer;

        [SerializeField] private HeartsTrickPlacement trickPlacement;

        /// <summary>
        /// Seconds between clearing the trick placement and starting the next player's turn.
        /// </summary>
        [SerializeField] private float trickDiscardDelay;

        [SerializeField, Tooltip("Time to wait after all collect hearts animations are done before starting next trick")] private float collectAnimationNextTrickBufferTime;

        [SerializeField, Header("_____ User _____")]
        private HeartsUserHand userHand;

        [SerializeField] private LayerMask interactiveLayers;

        [SerializeField, Header("_____ Opponents _____")]
        private CalveNor.NPlayers.Hearts.Placements.HeartsPlayerHand leftPlayerHand;

        [SerializeField] private CalveNor.NPlayers.Hearts.Placements.HeartsPlayerHand topPlayerHand;

        [SerializeField] private CalveNor.NPlayers.Hearts.Placements.HeartsPlayerHand rightPlayerHand;

        [SerializeField] private HeartsPassSelectionController passSelectionController;

        /// <summary>
        /// Delay between refilling the hands after a pass and starting the first trick.
        /// </summary>
        [SerializeField] private float passedCardsPresentationTime;

        [SerializeField] private HeartsPassPlacement[] passPlacements;

        public HeartsHudController hud;

        [SerializeField, Header("_____ Implementation Details _____")]
        private HeartsCardManager cardManager;

        [SerializeField] private HeartsPlayerProfiles playerProfiles;

        [SerializeField] private HeartsFxSettings fxSettings;

        [SerializeField] private Camera gameCamera;

        [SerializeField] private TMPro.TMP_Text debugText;

        [SerializeField, Header("_____ Game Popups _____")]
        private HeartsPopup statisticsPopup;

        [SerializeField] private HeartsPopup roundCompletePopup;

        [SerializeField] private HeartsPopup gameCompletePopup;

        /// <summary>
        /// Current step of the round; OnClick and Update read it to decide whether a tap counts.
        /// </summary>
        private GameState _state;

        private HsGame _game;

        private HsPlayerState _userPlayerState;

        /// <summary>
        /// Seats in the order user, left, top, right; HandOf indexes this array by the numeric
        /// value of a player id.
        /// </summary>
        private Placements.HeartsPlayerHand[] _allHands;

        /// <summary>
        /// Cleared by StartRound and set by ShowHeartsBrokenNotification, so that notification
        /// appears at most once per round.
        /// </summary>
        private bool _brokeHeartsNotificationShown;

        /// <summary>
        /// Called at the start of StartNextRound, before the game-over check, so it sees the round
        /// that just ended.
        /// </summary>
        private Action<HsGame> _onRoundComplete;

        public int TargetScore
        {
            get => _targetScore;
            set => _targetScore = value;
        }

        public HeartsPopup RoundCompletePopup => roundCompletePopup;

        public HeartsPopup GameCompletePopup => gameCompletePopup;

        public bool IsStatisticsOpen => statisticsPopup != null && statisticsPopup.IsOpen;

        /// <summary>
        /// Callbacks are assigned before Open so the popup's buttons act on this call's actions;
        /// without a statistics popup nothing happens.
        /// </summary>
        public void ShowStatisticsPopup(Difficulty difficulty, Action onNext, Action onRestart)
        {
            if (statisticsPopup != null)
            {
                statisticsPopup.OnNext = onNext;
                statisticsPopup.OnRestart = onRestart;
                statisticsPopup.Open(true, true, difficulty);
            }
        }

        public void ClosePopups()
        {
            if (statisticsPopup != null)
            {
                statisticsPopup.Close();
            }
        }

        public HeartsFxSettings FXSettings => fxSettings;

        public HeartsCardManager CardManager => cardManager;

        public GameState GameState
        {
            get => _state;
            private set => _state = value;
        }

        public HsGame Game
        {
            get => _game;
            private set => _game = value;
        }

        /// <summary>
        /// The returned flat data can be passed to StartGameFrom, which rebuilds a game from it
        /// with HsGame.CreateFrom.
        /// </summary>
        public HsGame.FlatGame DeflateGame()
        {
            // This is a handy way to generate default game data, for which no game is implied yet :D
            return new HsGame().Deflate();
        }

        #region LMs

        // Unity LMs

        private void Awake()
        {
            // Must run before Start, which hands this array to CardManager.Init; Unity calls Awake
            // first.
            _allHands = new HeartsPlayerHand[]
            {
                userHand,
                leftPlayerHand,
                topPlayerHand,
                rightPlayerHand
            };
        }

        public void Start()
        {
            CardManager.Init(_allHands, this);
            hud.InitDialogue();
            hud.SetupMainUIActions();
        }

        public void OnDestroy()
        {
            hud.RemoveOnUIActions();
        }

        /// <summary>
        /// With these attributes, calls are removed unless DEBUG or UNITY_EDITOR is defined, so the
        /// call in SetGameState disappears in other builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void UpdateDebugText()
        {
            if (debugText != null)
            {
                // TrickNumber is shown plus one, so the first trick reads as Trick 1.
                var debugInfo = Game != null ? $" | Round {Game.RoundNumber}, Trick {Game.TrickNumber + 1}, {Game.Dealer}, {Game.CurrentPlayer.ToString()} to lead" : "";
                // Only the three pass states get a label; every other state shows Keep.
                var target = _state switch
                             {
                                 _ when _state == GameState.PassLeft => "Pass to left",
                                 _ when _state == GameState.PassRight => "Pass to right",
                                 _ when _state == GameState.PassAcross => "Pass across",
                                 _                    => "Keep"
                             };
                debugText.text = $"{debugInfo} | State: {_state.ToString()} | Target: {target}";
            }
        }

        #endregion

        #region Clicking

        public bool OnClick(Vector3 clickPosition)
        {
            // The same set of states as IsBusy; a change to one list must be made in the other
            // too.
            if (_state == GameState.ShowingStartPopup || _state == GameState.ShowingRoundCompletePopup || _state == GameState.ShowingGameCompletePopup || _state == GameState.PuttingCardIntoDiscardPile || _state == GameState.PassSelection || _state == GameState.PassingCards || _state == GameState.RoundPointsAnimation)
            {
                Debug.Log("[OnClick] Ignored: Busy");
                return false;
            }

            // Send a ray from the users perspective into the scene
            var ray = gameCamera.ScreenPointToRay(clickPosition);

            // Ignore clicks against objects that aren't heart cards or piles (ie avatars or totally missed everything)
            if (!Physics.Raycast(ray, out var clickHit, Placements.HeartsPlayerHand.MaxHandSize, interactiveLayers, QueryTriggerInteraction.Ignore) || !(clickHit.transform.TryGetComponent<Collider>(out var collider)))
            {
                Debug.Log("[OnClick] Ignored: Bad hit. Was it within scene bounds?");
                return false;
            }

            // A hit on a card's collider finds the hand above it, so card taps pass this check as
            // well.
            var playerHand = collider.GetComponentInParent<CalveNor.NPlayers.Hearts.Placements.HeartsPlayerHand>();
            if (playerHand != null)
            {
                // Clicked the users avatar
                if (playerHand.GetPlayerId() != UserPlayerId)
                {
                    Debug.Log($"[OnClick] Ignored: {playerHand.GetPlayerId()} is wrong user ID");
                    return false;
                }

                // Reached only in SelectingCardToFollow with an empty hand: the other states
                // return false, and the game is told the user picks HsCardId.Invalid.
                if (!(_state == GameState.SelectingCardForPassing || _state == GameState.SelectingCardToLead || _state == GameState.SelectingCardToFollow) || _userPlayerState.Hand.Count == 0)
                {
                    if (_state != GameState.SelectingCardToFollow)
                    {
                        Debug.Log("[OnClick] Clicked by wrong game state to start turn");
                        return false;
                    }

                    Debug.Log("[OnClick] Selecting next card");
                    Game.UserSelectsCard(this, HsCardId.Invalid);
                    SetGameState(GameState.SelectingCardToFollow);

                    return true;
                }

                // The turn check is skipped when no game exists.
                if (_game != null && _game.CurrentPlayer != UserPlayerId)
                {
                    Debug.Log("[OnClick] Player already took their turn");
                    return false;
                }

                var cardToPlay = collider.GetComponentInParent<HeartsCard>();
                if (cardToPlay != null)
                {
                    // A card tap while following is refused, so cards are played from this path in
                    // SelectingCardToLead or SelectingCardForPassing.
                    if (_game != null && _state == GameState.SelectingCardToFollow)
                    {
                        Debug.Log("[OnClick] Clicked wrong state to follow");
                        return false;
                    }

                    // The model validates and records the play first; only a play it accepts
                    // reaches PlayerCardPressed, which starts the animated turn.
                    if (!_game.Play(cardToPlay.CardId, true, this))
                    {
                        Debug.Log("[OnClick] Failed to play card " + cardToPlay.CardId);
                        return false;
                    }

                    Debug.Log("[OnClick] Success playing " + cardToPlay.CardId);
                    PlayerCardPressed(cardToPlay);
                    return true;
                }
            }

            // Also reached when the hit object sits under a hand but has no HeartsCard above it.
            Debug.Log("[OnClick] Ignored: Did not hit heartsplayerhand, heartscard or HeartsGameButton");
            return false;
        }

        #endregion

        #region Game Flow

        /// <summary>
        /// Restores a saved game. When CreateFrom returns null it reports failure before any cards
        /// or UI are reset. With showCurrentResults it skips the deal and goes straight to the
        /// round results. Those use roundCompletePopup from round 2 onward and statisticsPopup
        /// before that, with no moon-shot player.
        /// </summary>
        public bool StartGameFrom(HsGame.FlatGame flatGame, Action<HsGame> onRoundComplete = null, bool showCurrentResults = false)
        {
            Game = HsGame.CreateFrom(flatGame);
            if (Game == null)
            {
                Debug.LogError("Failed to start hearts flat game");
                return false;
            }

            Game.UserPlayerId = UserPlayerId;

            // reset cards
            ResetCardsAndUi();

            _onRoundComplete = onRoundComplete;

            // Set up round
            StartRound();
            hud.UpdateAll(Game);

            if (showCurrentResults)
            {
                SetGameState(GameState.RoundPointsAnimation);
                _ = FinishRoundPoints(_game.RoundNumber >= 2 ? roundCompletePopup : statisticsPopup, null);
            }
            else
            {
                SetGameState(GameState.StartingNewRound);
            }

            return true;
        }

        /// <summary>
        /// Clears every hand, the trick, the dealer and all pass placements before
        /// CardManager.Demolish.
        /// </summary>
        private void ResetCardsAndUi()
        {
            // Clean up the prior round...
            foreach (var hand in _allHands) hand.Clear();
            trickPlacement.Clear();

            dealer.Clear();
            foreach (var pass in passPlacements) pass.Clear();

            CardManager.Demolish();
        }

        /// <summary>
        /// Hard difficulty with a config reports the level from
        /// GameAnalyticsHelpers.DifficultyToLevel; every other case reports the difficulty's name.
        /// </summary>
        public void StartGame(Difficulty difficulty, HeartsAbHardConfig? hardConfig, Action<HsGame> onRoundComplete = null)
        {
            if (difficulty == Difficulty.Hard && hardConfig != null)
            {
                // Ping with the correct level
                var level = GameAnalyticsHelpers.DifficultyToLevel(difficulty);
                AnalyticsManager.AnalyticsLevelStart(HeartsInfo.gameType, level);
            }
            else
            {
                AnalyticsManager.AnalyticsLevelStart(HeartsInfo.gameType, $"{difficulty}");
            }

            // Set up a fresh game
            Game = new HsGame(AIPlayer.WithDifficulty(difficulty, hardConfig));

            // reset cards
            ResetCardsAndUi();

            _onRoundComplete = onRoundComplete;

            // Set up round
            StartRound();
            hud.UpdateAll(Game);
            SetGameState(GameState.StartingNewRound);
        }

        /// <summary>
        /// When the game is over, the game-complete popup opens without dealing another round.
        /// </summary>
        public void StartNextRound()
        {
            _onRoundComplete?.Invoke(_game);
            if (_game.GameOver)
            {
                SetGameState(GameState.ShowingGameCompletePopup);
                return;
            }
            ResetCardsAndUi();
            StartRound();
            hud.UpdateAll(_game);
            SetGameState(GameState.StartingNewRound);
        }

        // The hand that shows a seat.
        public HeartsPlayerHand HandOf(HsPlayerId playerId) => playerId == HsPlayerId.Invalid ? null : _allHands[(int)playerId];

        /// <summary>
        /// Must run after _game is set, because it reads the round's pass rule and the players from
        /// it.
        /// </summary>
        private void StartRound()
        {
            _game.HandOf = HandOf;
            _userPlayerState = _game.Players[(int)UserPlayerId];
            _brokeHeartsNotificationShown = false;
            // Recipient seat is the user's seat plus 1 for PassLeft, plus 3 for PassRight and plus
            // 2 for any other rule, taken mod 4. For example, a seat valued 2 with PassRight gets
            // (2+3)%4 = 1.
            userHand.Recipient = (HsPlayerId)(((int)UserPlayerId + (_game.Round.PassRule == HsPassRule.PassLeft ? 1 : _game.Round.PassRule == HsPassRule.PassRight ? 3 : 2)) % 4);
            hud.SetPlayerNames(_game.Players);
        }

        // A tap on the table: a card to pass while choosing, else a card to play.
        private void Update()
        {
            // Acts only in the frame the left button goes down, and only once a game exists.
            if (!Input.GetMouseButtonDown(0) || _game == null)
            {
                return;
            }
            if (_state == GameState.PassSelection)
            {
                // During pass selection a tapped card goes to the pass controller rather than
                // OnClick.
                if (Physics.Raycast(gameCamera.ScreenPointToRay(Input.mousePosition), out var hit, Placements.HeartsPlayerHand.MaxHandSize, interactiveLayers, QueryTriggerInteraction.Ignore) && hit.transform.GetComponentInParent<HeartsCard>() is HeartsCard card)
                {
                    passSelectionController.PassCardPressed(card);
                }
                return;
            }
            OnClick(Input.mousePosition);
        }

        /// <summary>
        /// Delayed form: the state is entered, and its work run, after the given seconds.
        /// </summary>
        private void SetGameState(GameState state, float delay)
        {
            StartCoroutine(SetGameStateIn(state, delay));
        }

        // Enters a state and, when runState is set, runs what the state starts.
        private void SetGameState(GameState state, bool runState = true, bool likelyToTyperwriteSpeech = false)
        {
            // The old state is kept for the StartTurn branch, which must tell an AI's own turn
            // from the others.
            var previous = _state;
            _state = state;
            UpdateDebugText();
            // With runState false only the state and debug text change; DealDisplayCards and
            // StartPassSelectionIn use this to mark a step without starting another one.
            if (!runState)
            {
                return;
            }
            if (state == GameState.StartingNewRound)
            {
                // Pass selection or the first trick waits for the deal animation's duration.
                var dealSeconds = DealDisplayCards();
                if (_game.PassingRequired)
                {
                    StartCoroutine(StartPassSelectionIn(dealSeconds));
                }
                else
                {
                    SetGameState(GameState.FollowingFirstRoundTrick, dealSeconds);
                }
            }
            else if (state == GameState.FollowingFirstRoundTrick)
            {
                StartNextPlayerTurn();
            }
            else if (state == GameState.DisplayingTrickComplete || state == GameState.LeadingNextTrick)
            {
                // Both states clear the trick on the table, wait trickDiscardDelay and then start
                // the next turn.
                StartCoroutine(StartNextPlayerTurnAfterClose());
            }
            else if (state == GameState.StartTurn && previous != GameState.WaitingForAi)
            {
                // The computer's own turn enters StartTurn from WaitingForAi; its coroutine goes on.
                if (_game.Round.IsComplete)
                {
                    // A finished round goes to the results instead of another turn.
                    ShowRoundPoints();
                }
                else
                {
                    // No delay here; LastWinningCard is passed on for the announcer.
                    StartCoroutine(StartNextPlayerTurnInCo(0, _game.LastWinningCard));
                }
            }
            else if (state == GameState.ShowingGameCompletePopup && gameCompletePopup != null)
            {
                // Restart begins a new game with the same AI difficulty and hard config.
                gameCompletePopup.OnRestart = () => { StartGame(_game.AIPlayer.Difficulty, _game.AIPlayer.hardAbConfig); };
                gameCompletePopup.UpdateContent(_game);
                gameCompletePopup.Open();
            }
        }

        // The passed cards have left; the hands show what they now hold and the first trick starts.
        private void PassingCards()
        {
            // Passing changed what each seat holds, so every hand is emptied and refilled from the
            // model's hand for that seat.
            foreach (var hand in _allHands)
            {
                hand.Clear();
                hand.AddCardsAnimated(_game.Players[(int)hand.GetPlayerId()].Hand.ToList(), 0f);
            }
            SetGameState(GameState.FollowingFirstRoundTrick, passedCardsPresentationTime);
        }

        /// <summary>
        /// Opens the results popup, then hands off to FinishRoundPoints and returns its duration.
        /// </summary>
        public float ShowRoundPoints()
        {
            SetGameState(GameState.RoundPointsAnimation);

            // Expects the last trick index, TrickMax - 1; any other value is only logged, and the
            // results still proceed.
            if (_game.TrickNumber != HsGame.TrickMax - 1)
            {
                Debug.LogError("wrong trick count for round points");
            }

            // Round 0 uses the statistics popup; later rounds use the round-complete popup.
            if (_game.RoundNumber == 0 && statisticsPopup != null)
            {
                statisticsPopup.Open();
            }
            else if (roundCompletePopup != null)
            {
                roundCompletePopup.Open();
            }

            var results = _game.Round.Results;
            // The first player whose round score reaches PointsForJustSoakingHearts; a key of
            // Invalid is passed on as null.
            var moonShotPlayer = results.FirstOrDefault(r => r.Value.Score >= HsGame.PointsForJustSoakingHearts).Key;
            var popup = _game.RoundNumber == 0 ? statisticsPopup : roundCompletePopup;
            return FinishRoundPoints(popup,
                                     moonShotPlayer == HsPlayerId.Invalid ? null : moonShotPlayer);
        }

        /// <summary>
        /// Redeals the display cards and returns the longer of the deal time and the result
        /// animation. The animation is offset by any extra deal time: deal 3.0 s with animation 2.0
        /// s returns 3.0 with a 1.0 s offset, while deal 1.5 s returns 2.0 with no offset.
        /// </summary>
        public float FinishRoundPoints(HeartsPopup popup, HsPlayerId? moonShotPlayer)
        {
            var animSeconds = HeartsPopup.SecondsForRoundResult;
            var dealSeconds = MathF.Max(DealDisplayCards(), animSeconds);
            var secondsOffset = MathF.Max(0, dealSeconds - animSeconds);

            var round = Game.Round;
            Assert.AreNotEqual(null, round, "Game wasn't consistent");
            if (round != null && popup != null)
            {
                // Results are copied before FinishRound is called, so the animation receives them
                // as they stood beforehand.
                var results = round.Results.ToList();
                var updated = _game.FinishRound();

                // Next on the popup advances to StartNextRound; Restart starts a fresh game like
                // the game-complete popup does.
                popup.OnNext = StartNextRound;
                popup.OnRestart = () => { StartGame(_game.AIPlayer.Difficulty, _game.AIPlayer.hardAbConfig); };

                popup.UpdateContent(_game);
                StartCoroutine(popup.AnimateRoundResult(results, secondsOffset, moonShotPlayer));
            }
            return dealSeconds;
        }

        /// <summary>
        /// Deal time is the largest dealt pile's size times secondsToDealOneCard: 13 cards at 0.1 s
        /// give 1.3 s. Max throws when DealtCards has no values.
        /// </summary>
        private float DealDisplayCards()
        {
            SetGameState(GameState.DealCards, false);
            var dealer = _game.Dealer;
            var dealtCards = _game.Round.DealtCards;

            CardManager.DealCards(dealer, dealtCards);
            var dealTimes = dealtCards.Values.Select(v => (float) v.Count).Max() * fxSettings.secondsToDealOneCard;
            return dealTimes;
        }

        /// <summary>
        /// Waits for the deal, marks PassSelection without running anything, then lets the
        /// controller collect the user's choice and report it to OnPassCardsSelected.
        /// </summary>
        private System.Collections.IEnumerator StartPassSelectionIn(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetGameState(GameState.PassSelection, false);
            StartCoroutine(passSelectionController.StartPassSelection(userHand.Recipient,
                                                                      _userPlayerState.Hand,
                                                                      _game.PassingRequired,
                                                                      1,
                                                                      OnPassCardsSelected));
        }


        /// <summary>
        /// PassingCards blocks clicks. The user's Deck is emptied before the game records the pass,
        /// and AnimatePassCardsIn then moves whatever Deck holds to the pass placement.
        /// </summary>
        private void OnPassCardsSelected(HsPassCards selected)
        {
            Debug.Log($"Cards selected for passing recipient: {selected.GetRecipient()}");

            SetGameState(GameState.PassingCards);
            _userPlayerState.Deck.Clear();
            _game.UserPassingCards(this, selected);
            StartCoroutine(AnimatePassCardsIn(0));
        }

        private System.Collections.IEnumerator AnimatePassCardsIn(float delay)
        {
            yield return new WaitForSeconds(delay);
            var cards = _userPlayerState.Deck;
            CardManager.TransferCardsToPassPlacement(cards, this);
            // The computed arrival time is only logged; PassingCards runs at once after it.
            var cardsAreOnPlacement = fxSettings.secondsToLerpCardToPlacement + (cards.Count * fxSettings.secondsToStaggerCardsReachingPlacement);
            Debug.Log("AnimatePassCardsIn " + cardsAreOnPlacement);
            PassingCards();
        }

        /// <summary>
        /// Shows the same dialogue key as the hearts-broken notification and starts the first trick
        /// once that display time has passed.
        /// </summary>
        private void OnNoPassingContinue()
        {
            SetGameState(GameState.FollowingFirstRoundTrick, secondsToShowNotification);
            hud.dialogue.Show("bh", secondsToShowNotification, true, true);
        }

        /// <summary>
        /// Trick 0 maps to DisplayingTrickComplete and any later trick to LeadingNextTrick;
        /// SetGameState handles both the same way.
        /// </summary>
        private void StartNextTrick() => SetGameState(_game.TrickNumber == 0 ? GameState.DisplayingTrickComplete : GameState.LeadingNextTrick);

        private System.Collections.IEnumerator StartNextPlayerTurnAfterClose()
        {
            // The trick is cleared before the delay, so the table stays empty during
            // trickDiscardDelay.
            trickPlacement.Clear();
            yield return new WaitForSeconds(trickDiscardDelay);
            StartNextPlayerTurn();
        }

        private void StartNextPlayerTurn()
        {
            // Passes true for the speech flag when North is the one to play.
            SetGameState(GameState.StartTurn, likelyToTyperwriteSpeech: _game.CurrentPlayer == HsPlayerId.North);
        }

        /// <summary>
        /// After the last trick stays on screen for SecondsForTrickResult, entering StartTurn from
        /// TrickComplete finds the round complete and shows the results.
        /// </summary>
        private System.Collections.IEnumerator TrickCompleteSequence()
        {
            yield return new WaitForSeconds(HeartsPopup.SecondsForTrickResult);
            StartNextPlayerTurn();
        }

        /// <summary>
        /// Entering WaitingForAi first matters: the StartNextPlayerTurn call below then enters
        /// StartTurn from WaitingForAi, so SetGameState starts no second turn coroutine while this
        /// one is waiting. Only the first matching speech line is shown. The return value is the AI
        /// decision time, plus the card fade-out time when any cards are kept in play. For example,
        /// 0.3 s fade and 0.5 s decision give 0.8 s, or 0.5 s with none kept.
        /// </summary>
        private float DoAiTurn()
        {
            SetGameState(GameState.WaitingForAi);

            var result = _game.AiTakeTurn();
            var encounteredHearts = result.UserEncounteredHeartsInTrickPenalty();
            var encounteredQueenSpades = result.UserEncounteredQueenOfSpades();
            var goodSpeech = result.UserMadeGoodSpeech();
            var badSpeech = result.UserMadeBadSpeech();
            var goodSpeechFuture = result.UserMadeGoodSpeechFuture(HsGame.TrickMax);
            var badSpeechFuture = result.UserMadeBadSpeechFuture(HsGame.TrickMax);
            if (encounteredQueenSpades)
            {
                hud.dialogue.Show(Speech.encounteredQS, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (goodSpeech)
            {
                hud.dialogue.Show(Speech.goodGuess, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (badSpeech)
            {
                hud.dialogue.Show(Speech.badGuess, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (goodSpeechFuture && encounteredHearts)
            {
                hud.dialogue.Show(Speech.encounteredHeartsWithInnocent, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (badSpeechFuture && encounteredHearts)
            {
                hud.dialogue.Show(Speech.encounteredHeartsWithBadDude, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (goodSpeechFuture || encounteredHearts)
            {
                hud.dialogue.Show(Speech.encounteredHeartsOnly, fxSettings.secondsForDudeStatusChange, true, true);
            }
            else if (result.HeartsBroken)
            {
                hud.dialogue.Show(Speech.heartsBroken, 0.1f, true, true);
            }

            StartNextPlayerTurn();

            var timeForResetBeforeAi = CardManager.KeepInPlay.Count > 0 ? CardManager.KeepInPlay.Select(k => fxSettings.secondsForCardFadeOut).Max() : 0;
            return timeForResetBeforeAi + fxSettings.secondsToWaitForAiDecisionArt;
        }

        /// <summary>
        /// Runs one turn: it advances the model's trick when needed, gets the user's or AI's card,
        /// animates it into the trick, then either leads the next trick or completes the round.
        /// </summary>
        private System.Collections.IEnumerator StartNextPlayerTurnInCo(float delay, HsCardId currentWinningCard)
        {
            yield return new WaitForSeconds(delay);

            if (_game.TrickCount != 0)
            {
                _game.StartNextTrick();
            }

            var nextPlayer = _game.CurrentPlayer;
            bool isUser = nextPlayer == UserPlayerId;

            HsCardId selectedCardForKeepIfUser = HsCardId.Invalid;
            HsPlayedCard premiereCard = default;
            if (isUser)
            {
                // An Invalid result means the user must choose: the state waits for a click and
                // this coroutine ends.
                selectedCardForKeepIfUser = _game.UserTakesTurn(this);
                if (selectedCardForKeepIfUser == HsCardId.Invalid)
                {
                    SetGameState(GameState.SelectingCardToLead);
                    yield break;
                }

                // NOTE: If we "took the turn" there also has to be a trick available to play the card into.
                _ = _game.Play(selectedCardForKeepIfUser, true, this);

                // This local hides the trickPlacement field. Because isUser means the seat is
                // UserPlayerId (South), the switch picks userHand here.
                var trickPlacement = nextPlayer switch
                                     {
                                         HsPlayerId.West  => leftPlayerHand,
                                         HsPlayerId.North => topPlayerHand,
                                         HsPlayerId.East  => rightPlayerHand,
                                         HsPlayerId.South => userHand,
                                         _                => throw new ArgumentOutOfRangeException(nameof(nextPlayer))
                                     };
                premiereCard = new HsPlayedCard(trickPlacement, _game.CardFromId(selectedCardForKeepIfUser));
            }
            else
            {
                // The AI has already played in the model; after its wait the card to animate is
                // read from PremiereCard.
                var waitTime = DoAiTurn();
                yield return new WaitForSeconds(waitTime);
                // Onto GameState.PuttingCardIntoTrick, which puts the card into the trick below.
                premiereCard = _game.PremiereCard;
            }

            Debug.Log($"[StartNextPlayerTurn] <color=yellow> {nextPlayer}  </color> card entering trick into from {(isUser ? "the user" : premiereCard.Placement.ToString())}");

            SetGameState(GameState.PuttingCardIntoTrick);
            // The announcer appears after secondsToWaitForCardLift, and the rest of the lift time
            // is waited afterwards. For example, a 0.8 s lift with a 0.3 s wait announces at 0.3 s
            // and then waits 0.5 s more.
            var liftSeconds = CardManager.PutCardIntoTrick(premiereCard, this);
            yield return new WaitForSeconds(fxSettings.secondsToWaitForCardLift);
            hud.announcer.Show(premiereCard.Placement.GetPlayerId(), currentWinningCard, _game.CardFromId(currentWinningCard), fxSettings.secondsForAnnouncerDisplay);
            var restOfWaitSeconds = Mathf.Max(0, liftSeconds - fxSettings.secondsToWaitForCardLift);
            yield return new WaitForSeconds(restOfWaitSeconds);

            if (_game.RoundComplete)
            {
                // The round must end on the final trick, so TrickNumber + 1 has to equal TrickMax.
                Assert.AreEqual(HsGame.TrickMax, _game.TrickNumber + 1, $"Wrong trick number for final turn: {_game.TrickNumber}");

                AnalyticsManager.AnalyticsLevelComplete(HeartsInfo.gameType);

                AdManager.GameEnded();

                _game.BeginCompletingRound(this);
                // Place card as the game is over but we want to see the trick for a moment
                SetGameState(GameState.TrickComplete);
                StartCoroutine(TrickCompleteSequence());
            }
            else
            {
                // Cards kept for the finished play are released before the next trick begins.
                CardManager.KeepInPlay.Clear();
                StartNextTrick();
            }
        }

        /// <summary>
        /// An Invalid id throws. The card is kept in play, and the turn coroutine starts after 0.1
        /// s.
        /// </summary>
        private void PlayerCardPressed(HeartsCard card)
        {
            if (card.CardId == HsCardId.Invalid)
            {
                throw new ArgumentNullException("pressed a card with an Invalid id");
            }

            Debug.Log($"[StartNextPlayerTurn] <color=orange>{_game.CurrentPlayer}</color> card will be put into trick from hearts card click");

            var delay = 0.1f;
            CardManager.KeepInPlay.Add(card);
            StartCoroutine(StartNextPlayerTurnInCo(delay, _game.LastWinningCard));
        }

        /// <summary>
        /// Empties KeepInPlay, starts moving all cards back to the dealer (optionally placing them
        /// there at once) and enters gameStateAfter one second later.
        /// </summary>
        public void DealerTakeAll(GameState gameStateAfter, bool teleport = false)
        {
            CardManager.KeepInPlay.Clear();
            StartCoroutine(CardManager.TransferCardsToDealer2());
            if (teleport)
            {
                CardManager.TeleportCardsToDealer();
            }

            StartCoroutine(SetGameStateIn(gameStateAfter, 1));
        }

        private System.Collections.IEnumerator SetGameStateIn(GameState futureState, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            SetGameState(futureState);
        }

        private void ShowHeartsBrokenNotification()
        {
            // Skipped when no notification object is assigned or it already showed this round.
            if (heartsBrokenNotification != null && !_brokeHeartsNotificationShown)
            {
                _brokeHeartsNotificationShown = true;
                StartCoroutine(heartsBrokenNotification.Show(secondsToShowNotification));
                hud.dialogue.Show("bh", secondsToShowNotification, true, true);
            }
        }

        /// <summary>
        /// Same state list as the busy check at the top of OnClick.
        /// </summary>
        private bool IsBusy()
        {
            return _state == GameState.ShowingStartPopup || _state == GameState.ShowingRoundCompletePopup ||
                   _state == GameState.ShowingGameCompletePopup ||
                   _state == GameState.PuttingCardIntoDiscardPile || _state == GameState.PassSelection ||
                   _state == GameState.PassingCards || _state == GameState.RoundPointsAnimation;
        }

        private bool IsNorthPlayersTurn() => _game.CurrentPlayer == HsPlayerId.North;

        #endregion
    }
}

/*
 * Drives one card game between a human and computer players on a CpGame model, and turns the
 * model's event log into HUD animations. Play resets state, registers players with the HUD and
 * starts two coroutines. PlaySequence waits for each turn's expected move and either asks the AI
 * or enables card input. ProcessEventsSequence copies new log entries into a local list while
 * queuing their animations. The two share _game, _eventLog and _eventAnimationsEndTime: a turn is
 * taken only once the local list has caught up with the game's log and no animation is running;
 * human moves arrive through UserClick and raise CheckPointReached, and the end of the game raises
 * GameOver after a pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex;
using CalveNor.SyviRex.SaveGame;
using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.NPlayers.CardParty.Hud;
using CalveNor.NPlayers.CardParty.StagingShared.Cards;
using CalveNor.NPlayers.Hearts;
using CalveNor.Shared;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty
{
    using Difficulty = CalveNor.Shared.NPlayers.Difficulty;

    public partial class CardPartyGameController : MonoBehaviour
    {
        #region EventArgs

        public partial class GameOverArgs : EventArgs
        {
            /// <summary>
            /// The game that has just ended, as handed over by RaiseGameOver.
            /// </summary>
            public readonly CpGame Game;
        }

        #endregion
        
        private EventHandler<GameOverArgs> _onGameOver;
        private EventHandler _onCheckpointReached;
        
        public event EventHandler<GameOverArgs> GameOver
        {
            // Removing before adding keeps each handler in the list at most once, so subscribing
            // the same handler twice still gives one call per game over.
            add
            {
                _onGameOver -= value;
                _onGameOver += value;
            }
            remove => _onGameOver -= value;
        }

        public event EventHandler CheckPointReached
        {
            // Same remove-then-add as GameOver, so a repeated subscription still gives one call
            // per checkpoint.
            add
            {
                _onCheckpointReached -= value;
                _onCheckpointReached += value;
            }
            remove => _onCheckpointReached -= value;
        }

        public bool HasFocus;

        /// <summary>
        /// Set by each human move and never cleared in this class, so it stays true after the first
        /// human action, even when Play starts another game.
        /// </summary>
        public bool HasSomethingHappened { get; private set; }
        
        /// <summary>
        /// True while Time.time is before the latest end time recorded by
        /// AddEventAnimationDuration.
        /// </summary>
        public bool IsAnimating => _eventAnimationsEndTime > Time.time;

        /// <summary>
        /// True when the game has logged events that ProcessEventsSequence has not yet copied into
        /// _eventLog; false when no game is running.
        /// </summary>
        public bool HasUnprocessedEvents => _game != null && _game.EventLog.Count != _eventLog.Count;

        [SerializeField] private HeartsPlayerProfiles _playerProfiles;
        [SerializeField] private Camera _camera;
        [SerializeField] private CardPartyHudController _hudController;
        [SerializeField] private CardPartyCardController _cardController;
        [SerializeField] private LayerMask _interactiveLayers;
        [SerializeField] private float _cpuPlayerTurnPauseMin;
        [SerializeField] private float _cpuPlayerTurnPauseMax;
        [SerializeField] private float _gameOverPauseSeconds;

        private CpGame _game;
        private ICpAi _ai;
        private List<CpEvent> _eventLog;
        private float _eventAnimationsEndTime;

        /// <summary>
        /// Rebuilds a game from the checkpoint bytes. Returns false without starting anything when
        /// the checkpoint is null or LoadCheckPoint rejects it, so the caller can fall back to a
        /// new game.
        /// </summary>
        public bool Play(Difficulty difficulty, BinaryCheckPoint checkPoint)
        {
            var game = new CpGame();
            if (checkPoint != null && game.LoadCheckPoint(new BinaryReader(checkPoint.Data)))
            {
                Play(difficulty, game);
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no game given, a fresh CpGame is started. ResetPlay must run first, because it
        /// stops the previous coroutines before a new PlaySequence begins.
        /// </summary>
        public void Play(Difficulty difficulty, CpGame game = null)
        {
            ResetPlay();
            InitPlay(difficulty);
            if (game == null)
            {
                game = new CpGame();
                game.Start();
            }

            _game = game;
            StartCoroutine(PlaySequence());
        }
        /// <summary>
        /// StopAllCoroutines also ends the event processor, so it is started again here. The new
        /// empty _eventLog lets HasUnprocessedEvents count the next game's events from zero.
        /// </summary>
        private void ResetPlay()
        {
            StopAllCoroutines();
            StartCoroutine(ProcessEventsSequence());
            _game = null;
            _ai = null;
            _eventLog = new List<CpEvent>();
        }

        private void InitPlay(Difficulty difficulty)
        {
            _hudController.Init();

            // Profile 0 is the local player, and its name is always shown as "You".
            var playerProfile = _playerProfiles.AllAppProfiles[0];
            playerProfile.DisplayName = "You";
            var playerPhotoMaterial = playerProfile.LoadMaterial(PictureSize.Large);

            var platerPhotoMaterial1 = _playerProfiles.Player1Profile.LoadMaterial(PictureSize.Large);
            var platerPhotoMaterial2 = _playerProfiles.Player2Profile.LoadMaterial(PictureSize.Large);
            var platerPhotoMaterial3 = _playerProfiles.Player3Profile.LoadMaterial(PictureSize.Large);

            var playerNameWithoutYou = _playerProfiles.Player3Profile;
            var appProfiles = _playerProfiles.AllAppProfiles;
            // Player3Profile takes the name of a randomly picked profile. Adding 1 to the random
            // value moves the pick past index 0, the local player's entry.
            playerNameWithoutYou.DisplayName = appProfiles[1 + CalveNor.Shared.RandomEx.Random(appProfiles.Count - 1)].DisplayName;

            _hudController.ResetPlayers();
            
            // Every level uses CpBiasedAi, and the local player is always registered first. Easy
            // and Medium register four seats with the HUD, while Hard and Easiest register three.
            switch (difficulty)
            {
                case Difficulty.Easy:
                    _ai = new CpBiasedAi();
                    _hudController.RegisterPlayer(playerProfile.DisplayName, playerPhotoMaterial);
                    _hudController.RegisterPlayer(_playerProfiles.Player1Profile.DisplayName, platerPhotoMaterial1);
                    _hudController.RegisterPlayer(_playerProfiles.Player2Profile.DisplayName, platerPhotoMaterial2);
                    _hudController.RegisterPlayer(playerNameWithoutYou.DisplayName, platerPhotoMaterial3);
                    break;

                case Difficulty.Medium:
                    _ai = new CpBiasedAi();
                    _hudController.RegisterPlayer(playerProfile.DisplayName, playerPhotoMaterial);
                    _hudController.RegisterPlayer(_playerProfiles.Player1Profile.DisplayName, platerPhotoMaterial1);
                    _hudController.RegisterPlayer(_playerProfiles.Player2Profile.DisplayName, platerPhotoMaterial2);
                    _hudController.RegisterPlayer(_playerProfiles.Player3Profile.DisplayName, platerPhotoMaterial3);
                    break;

                case Difficulty.Hard:
                    _ai = new CpBiasedAi();
                    _hudController.RegisterPlayer(playerProfile.DisplayName, playerPhotoMaterial);
                    _hudController.RegisterPlayer(_playerProfiles.Player1Profile.DisplayName, platerPhotoMaterial1);
                    _hudController.RegisterPlayer(_playerProfiles.Player2Profile.DisplayName, platerPhotoMaterial2);
                    break;

                case Difficulty.Easiest:
                    _ai = new CpBiasedAi();
                    _hudController.RegisterPlayer(playerProfile.DisplayName, playerPhotoMaterial);
                    _hudController.RegisterPlayer(_playerProfiles.Player1Profile.DisplayName, platerPhotoMaterial1);
                    _hudController.RegisterPlayer(_playerProfiles.Player2Profile.DisplayName, platerPhotoMaterial2);
                    break;
            }
        }

        /// <summary>
        /// Returns null when no game is running. Otherwise the game writes itself into a memory
        /// stream, and the callback wraps the written bytes, from offset 0 for amount bytes, in a
        /// checkpoint.
        /// </summary>
        public BinaryCheckPoint CreateCheckPoint()
        {
            BinaryCheckPoint checkPoint = null;
            if (_game != null)
            {
                CustomIOExt.WriteToMemoryStream(x=>_game.ToBinary(x), (buffer, amount) =>
                {
                    checkPoint = new BinaryCheckPoint("memory initial sync", buffer.Array, 0, amount);
                });
            }

            return checkPoint;
        }

        /// <summary>
        /// Returns true only when the click was turned into a move. Clicks are ignored while no
        /// game exists, on a computer player's turn, or once the game is over.
        /// </summary>
        public bool UserClick(Vector3 screenClick)
        {
            if (_game == null || _game.CurrentPlayer.IsCpuPlayer || _game.ExpectedMove == CpMove.GameOver) return false;

            var ray = _camera.ScreenPointToRay(screenClick);

            // Casts a 2D ray from the camera through the screen point, limited to
            // _interactiveLayers; only colliders carrying an ICpCardComponent count.
            var hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity, _interactiveLayers);
            if (hit.collider != null)
            {
                var component = hit.collider.GetComponent<CalveNor.NPlayers.CardParty.Cards.ICpCardComponent>();
                if (component == null) return false;

                // In the draw phase, a component without a card draws and a card from the current
                // hand is discarded; any other card does nothing.
                if (_game.ExpectedMove == CpMove.Draw)
                {
                    if (component.Card == null)
                    {
                        _cardController.BreakRow(component);
                        UserDraw();
                        return true;
                    }

                    if (_game.CurrentPlayer.ActiveCards.Contains(component.Card))
                    {
                        UserDiscardDrawn(component.Card);
                        return true;
                    }
                }
                else if (_game.ExpectedMove == CpMove.Discard)
                {
                    // After drawing, a component without a card keeps the drawn card, and any card
                    // component discards that card.
                    if (component.Card == null)
                    {
                        UserKeepDrawn(_game.DrawnCard);
                        return true;
                    }

                    UserDiscardDrawn(component.Card);
                    return true;
                }
                else if (_game.ExpectedMove == CpMove.Declare)
                {
                    // A declaration is made by touching any card still in the current player's
                    // hand.
                    if (_game.CurrentPlayer.ActiveCards.Contains(component.Card))
                    {
                        _cardController.BreakRowStop(component);
                        UserLastCard();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Picks count distinct display names from random profiles, using each profile index at
        /// most once. Throws ArgumentException when more names are asked for than there are
        /// profiles.
        /// </summary>
        public IEnumerable<string> GeneratePlayerNames(int count)
        {
            var allProfiles = _playerProfiles.AllAppProfiles;

            if (count > allProfiles.Count) throw new ArgumentException(nameof(count));

            var result = new HashSet<string>();
            var indexes = new HashSet<int>();

            while (result.Count < count)
            {
                var index = CalveNor.Shared.RandomEx.Random(allProfiles.Count);
                var playerProfile = allProfiles[index];
                if (indexes.Add(index))
                {
                    result.Add(playerProfile.DisplayName);
                }
            }

            return result;
        }

        /// <summary>
        /// Card input stays off until PlaySequence hands a turn to the human, while the HUD accepts
        /// input from the start.
        /// </summary>
        private void Awake()
        {
            _cardController.DisableInteractive();
            _hudController.EnableInteractive();
        }

        private void RaiseGameOver()
        {
            _onGameOver?.Invoke(this, new GameOverArgs(_game));
        }

        private void RaiseCheckpointReached()
        {
            _onCheckpointReached?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each pass first waits for animations and event processing to catch up, then acts on the
        /// expected move. CPU turns call the game directly. Human turns enable input and wait until
        /// the current player or expected move changes, which happens when UserClick applies a
        /// move.
        /// </summary>
        private IEnumerator PlaySequence()
        {
            while (!_game.IsGameOver)
            {
                while (IsAnimating || HasUnprocessedEvents)
                {
                    yield return null;
                }

                var player = _game.CurrentPlayer;
                var move = _game.ExpectedMove;
                
                switch (move)
                {
                    // A tap on a card of the hand declares; a computer that does not declare plays on
                    case CpMove.Declare:
                    case CpMove.Draw:
                        if (player.IsCpuPlayer)
                        {
                            // The computer waits a random time between the serialized minimum and
                            // maximum before acting.
                            yield return new WaitForSeconds(RandomEx.BetweenInclusive(_cpuPlayerTurnPauseMin, _cpuPlayerTurnPauseMax));
                            // In the Declare phase the AI may declare; otherwise, and in every
                            // Draw phase, it discards or draws.
                            if (move == CpMove.Declare && _ai.ShouldDeclareLastCard(_game))
                            {
                                _game.DeclareLastCard(player.Id, _game.EventLog);
                            }
                            else
                            {
                                CpuPlayerDiscardOrDraw();
                            }
                        }
                        else
                        {
                            _cardController.EnableInteractive();

                            // The loop also exits when the game ends, so input is disabled even if
                            // the last move finished the game.
                            while (_game.CurrentPlayer == player && _game.ExpectedMove == move && !_game.IsGameOver)
                            {
                                yield return null;
                            }
                            
                            _cardController.DisableInteractive();
                        }

                        break;

                    case CpMove.Discard:
                        if (player.IsCpuPlayer)
                        {
                            // Unlike the draw phase, the computer's discard-or-keep choice is made
                            // without a pause.
                            CpuPlayerDiscardOrKeep(_game.DrawnCard);
                        }
                        else
                        {
                            _cardController.EnableInteractive();

                            while (_game.CurrentPlayer == player && _game.ExpectedMove == move && !_game.IsGameOver)
                            {
                                yield return null;
                            }

                            _cardController.DisableInteractive();
                        }

                        break;

                    case CpMove.Suit:
                        if (player.IsCpuPlayer)
                        {
                            CpuPlayerSelectSuit();
                        }
                        else
                        {
                            // The HUD selection is cleared first, so a suit left over from an
                            // earlier choice is not taken as the answer.
                            _hudController.ClearSuitSelectedVoice();
                            _cardController.EnableSuitSelectionSoura();

                            while (_hudController.SelectedSuit == CpSuit.None &&
                                   _game.ExpectedMove != CpMove.GameOver)
                            {
                                yield return null;
                            }

                            // The game may have ended during the wait, so the suit is sent only
                            // while a suit is still expected.
                            if (_game.ExpectedMove == CpMove.Suit)
                            {
                                UserSelectSuit(_hudController.SelectedSuit);
                            }
                        }

                        break;

                    case CpMove.GameOver:
                        break;

                    default:
                        throw new ArgumentException();
                }

                yield return null;
            }

            // Lets the final moves animate and the GameOver event be processed before the pause
            // and the GameOver notification.
            while (IsAnimating || HasUnprocessedEvents)
            {
                yield return null;
            }

            yield return new WaitForSeconds(_gameOverPauseSeconds);
            RaiseGameOver();
        }

        /// <summary>
        /// Keeps the latest end time, so a shorter animation added later does not cut IsAnimating
        /// short. For example, at time 10, adding 2 and then 1 leaves the end at 12.
        /// </summary>
        private void AddEventAnimationDuration(float duration)
        {
            _eventAnimationsEndTime = Mathf.Max(_eventAnimationsEndTime, Time.time + duration);
        }

        /// <summary>
        /// Runs for the controller's whole life and is restarted by ResetPlay. While no game
        /// exists, the count of handled events is held at zero. While a game exists and nothing is
        /// animating, each log entry past that count becomes a HUD animation and is appended to
        /// _eventLog, the list HasUnprocessedEvents compares against.
        /// </summary>
        private IEnumerator ProcessEventsSequence()
        {
            var previousEventCount = 0;
            while (true)
            {
                while (_game == null)
                {
                    yield return null;
                    previousEventCount = 0;
                }

                while (_game != null)
                {
                    if (!IsAnimating)
                    {
                        // If the log has grown from 5 to 8 entries with 5 handled, entries 5 to 7
                        // are taken. A log shorter than the count gives an empty range instead of
                        // a negative Take.
                        var targetIndex = Mathf.Max(_game.EventLog.Count, previousEventCount);

                        foreach (var cpEvent in _game.EventLog.Skip(previousEventCount).Take(targetIndex - previousEventCount))
                        {
                            ++previousEventCount;

                            switch (cpEvent.Move)
                            {
                                case CpMove.GameOver:
                                    // Only the first of consecutive GameOver events announces the
                                    // winner and fills the score panel.
                                    if (_eventLog.Count == 0 || _eventLog.Last().Move != CpMove.GameOver)
                                    {
                                        _hudController.Notifier.EnqueueGameOverAnnouncement(_game.WinnerPlayer);
                                        // Each player's points are keyed by the identity of the
                                        // HUD profile registered under that player's display name.
                                        _hudController.ScorePanel.Score =
                                            _game.Players.Select(x => new KeyValuePair<PlayerIdentity, int>(
                                                new PlayerIdentity(
                                                    _hudController.GetPlayerProfile(x.CardPartyPlayer.DisplayName).Key),
                                                x.Points));
                                    }

                                    break;

                                case CpMove.Declare:
                                    // A declaration is shown as the previous player playing the
                                    // declared card.
                                    _hudController.EnqueueCardAnimation(new CpPlayedCardEvent
                                    {
                                        CpPlayer = cpEvent.PreviousPlayer,
                                        Card = cpEvent.DeclaredCard
                                    });
                                    break;

                                case CpMove.Play:
                                    // Each remaining move maps to one concrete event type. An
                                    // event of another type throws InvalidCastException here, and
                                    // an unknown move throws ArgumentOutOfRangeException.
                                    _hudController.EnqueueCardAnimation((CpPlayedCardEvent)cpEvent);
                                    break;

                                case CpMove.Suit:
                                    _hudController.EnqueueCardAnimation((CpSelectedSuitEvent)cpEvent);

                                    break;
                                case CpMove.Draw:
                                    _hudController.EnqueueCardAnimation((CpDrawXCardsEvent)cpEvent);
                                    break;
                                case CpMove.Discard:
                                    _hudController.EnqueueCardAnimation((CpHandledCardEvent)cpEvent);
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            // The event is appended after its animation is queued, so
                            // HasUnprocessedEvents stays true until each new event is on the HUD
                            // queue.
                            _eventLog.Add(cpEvent);
                        }
                    }

                    yield return null;
                }

                // Reached only after _game is cleared, and flushes whatever the HUD still has
                // queued.
                _hudController.FlushAnimationsInTheQueue();
            }
        }

        /// <summary>
        /// Each human move follows the same order: apply it to the game, mark that something
        /// happened, then raise CheckPointReached so a listener can save the new state.
        /// </summary>
        private void UserDraw()
        {
            _game.Draw();
            HasSomethingHappened = true;
            RaiseCheckpointReached();
        }

        private void UserKeepDrawn(CpCard card)
        {
            _game.Keep(card);
            HasSomethingHappened = true;
            RaiseCheckpointReached();
        }

        private void UserDiscardDrawn(CpCard card)
        {
            _game.Discard(card);
            HasSomethingHappened = true;
            RaiseCheckpointReached();
        }

        private void UserSelectSuit(CpSuit suit)
        {
            _game.SelectSuit(suit);
            HasSomethingHappened = true;
            RaiseCheckpointReached();
        }

        private void UserLastCard()
        {
            _game.DeclareLastCard(_game.CurrentPlayer.Id, _game.EventLog);
            HasSomethingHappened = true;
            RaiseCheckpointReached();
        }

        /// <summary>
        /// Computer moves do not raise CheckPointReached, so a save is refreshed only by a human
        /// move or by a direct CreateCheckPoint caller.
        /// </summary>
        private void CpuPlayerDiscardOrDraw()
        {
            // A card means discard that card; no value means draw.
            var option = _ai.PickDiscardOrDraw(_game);
            if (option.HasValue)
            {
                _game.Discard(option.Value);
            }
            else
            {
                _game.Draw();
            }
        }

        /// <summary>
        /// Shares PickDiscardOrDraw with the draw phase. Here an empty result keeps the drawn card
        /// instead of drawing.
        /// </summary>
        private void CpuPlayerDiscardOrKeep(CpCard card)
        {
            var cardOption = _ai.PickDiscardOrDraw(_game);
            if (cardOption.HasValue)
            {
                _game.Discard(cardOption.Value);
            }
            else
            {
                _game.Keep(card);
            }
        }

        private void CpuPlayerSelectSuit()
        {
            // The AI's suit is applied directly, without the HUD selection used for the human.
            _game.SelectSuit(_ai.PickSuit(_game));
        }
    }
}

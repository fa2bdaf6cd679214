using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex.CsExtensions;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
    public partial class CpGame
    {
        public const int NInitialCardsDealt = 8;
        public const int NCardsForDrawTwo = 1;

        public CpGameState State { get; private set; } = CpGameState.AwaitingDealer;

        public CpPlayDirection PlayDirection { get; private set; } = CpPlayDirection.NotSelected;

        /// <summary>
        /// A wild suit takes priority over the current card. Without either, the current card's
        /// keep suit is used, then its discard suit. This is null only when there is no wild suit
        /// and no current card.
        /// </summary>
        public CpSuit? CurrentSuit => _currentWildSuit ?? DiscardOrKeepCard?.KeepSuit ?? DiscardOrKeepCard?.DiscardSuit;

        public CpPlayerList Players { get; private set; }

        /// <summary>
        /// How many cards are left in the draw pile.
        /// </summary>
        public int DrawPileCardCount => _drawPile.Count;

        /// <summary>
        /// Card that is subject to the current discard suit or keep suit.<br/>
        /// <br/>
        /// When a discard or keep event adds a card to the discard pile it becomes the current card until the active player completes their turn.<br/>
        /// <br/>
        /// If <see cref="CurrentSuit"/> is overridden by the <see cref="_currentWildSuit"/>, that will have to be reset at the end of an active player's turn as well.
        /// </summary>
        /// <seealso cref="CurrentSuit"/>
        public CpCard? DiscardOrKeepCard { get; private set; }

        /// <summary>
        /// The player whose turn it is.
        /// </summary>
        public CpPlayer CurrentPlayer { get; private set; }

        /// <summary>
        /// The player that is currently at risk because of their last card status.<br/>
        /// <br/>
        /// This is <c>null</c> when nobody has declared their last card.
        /// </summary>
        public CpPlayer VulnerablePlayer { get; private set; }

        public CpPlayerId NextPlayerFrom(CpPlayerId from, CpPlayDirection direction) => Players.NextPlayerFrom(from, direction);

        /// <summary>
        /// Get the next player in line. This takes into account a skip (where the next player is skipped) and a reverse (where play direction is reversed).
        /// </summary>
        public CpPlayer NextPlayer => Players[NextPlayerFrom(CurrentPlayer.Id, PlayDirection)];

        public void SelectDealer(List<CpEvent> eventLog)
        {
            State.GuardWithException(CpGameState.AwaitingDealer);

            var dealer = Players[CpPlayerId.Random.Index];
            // The first player is the one after the dealer. Adding one to the dealer's id relies
            // on the player list's modular indexing to wrap from the last seat back to seat zero.
            var firstPlayer = Players[dealer.Id + (CpPlayerId)1];
            CurrentPlayer = firstPlayer;

            eventLog.Add(new CpBeganGameEvent(dealer, firstPlayer));
            State = CpGameState.AwaitingCardDealing;
        }

        public void DealCards(List<CpEvent> eventLog)
        {
            if (State != CpGameState.AwaitingCardDealing) { return; }

            var firstPlayer = CurrentPlayer;

            foreach (var player in Players)
            {
                // The first player gets one card more than everyone else. With 8 initial cards and
                // 4 players, that is 9+8+8+8 = 33 cards dealt before the card on the table.
                int count = (player == firstPlayer) ? NInitialCardsDealt + 1 : NInitialCardsDealt;
                var cards = DrawTop(count);
                player.Receive(cards, eventLog);
            }

            // This goes through DrawOne rather than DrawTop, so an empty draw pile is refilled
            // from the discard pile before the table card is turned.
            var onTable = DrawOne(eventLog);
            _discardPile.Add(onTable);
            DiscardOrKeepCard = onTable;

            State = CpGameState.MakingDecision;
        }

        /// <summary>
        /// A card can be played if its suit matches the effective suit, wild suits included, or if
        /// its number matches the current card's number. When there is no current card, only the
        /// suit test can pass.
        /// </summary>
        public bool CanDiscard(CpCard card) => card.CanPlay(CurrentSuit, DiscardOrKeepCard);

        public bool HasAnyDiscards(CpPlayer player) => player.Hand.Any(CanDiscard);

        public void DeclareLastCard(CpPlayerId playerId, List<CpEvent> eventLog)
        {
            State.GuardWithException(CpGameState.MakingDecision);
            VulnerablePlayer = Players[playerId];

            eventLog.Add(new CpDeclaredLastCard(VulnerablePlayer));
        }

        public void ChallengeLastCard(CpPlayer challenger, List<CpEvent> eventLog)
        {
            if (VulnerablePlayer is { IsVulnerable: true })
            {
                // A player whose only remaining card is a discard number draws one card; otherwise
                // they draw one card per discard number.
                var draws = VulnerablePlayer.OnlyRemainingDiscardNumber ? new CpCard[] { DrawOne(eventLog) } : Enumerable.Range(1, CpDeck.NDiscardNumbers).Select((i) => DrawOne(eventLog)).ToArray();
                var cardsDrawn = draws.Append(VulnerablePlayer.DrawFor(challenger, -1)).ToArray();

                // VulnerablePlayer is copied to a local before being cleared, so the event can
                // still name the exposed player.
                var vulnerable = VulnerablePlayer;
                VulnerablePlayer = null;

                eventLog.Add(new CpDeclaredLastCard(vulnerable, cardsDrawn));
            }
            else
            {
                // The turn advances before the event is built. Forfeiting skips a further player
                // by calling StartNextPlayerTurn again.
                StartNextPlayerTurn(eventLog, nextPlayerForfeitsTurn: true);

                eventLog.Add(new CpLostLastCardChallenge(challenger, VulnerablePlayer));
            }
        }

        public void Discard(CpCard discard, List<CpEvent> eventLog)
        {
            if (State != CpGameState.MakingDecision && State != CpGameState.OutcomeAvailable) { return; }

            if (CanDiscard(discard) == false)
            {
                eventLog.Add(new CpStaticEvent($"{CurrentPlayer} cannot {discard}, as {State.Text} is required!"));
                return;
            }
            // Discarding replaces the current card and clears any wild suit, so the new card's
            // suit applies from here on.
            DiscardOrKeepCard = discard;
            _currentWildSuit = null;

            CurrentPlayer.Handle(discard);
            _discardPile.Add(discard);

            eventLog.Add(new CpHandledCardEvent(CurrentPlayer, discard, new[] { discard }));
            PlayerDrawX(NextPlayer, discard.Draw, CurrentPlayer, eventLog);

            // A wild waits for its suit before the turn passes
            if (discard.IsAce && CurrentPlayer.NonSelectableRemaining) { return; }
            StartNextPlayerTurn(eventLog);
        }

        public void Keep(CpCard keeper, List<CpEvent> eventLog)
        {
            if (State != CpGameState.OutcomeAvailable) { return; }

            eventLog.Add(new CpHandledCardEvent(CurrentPlayer, null, new[] { keeper }));

            StartNextPlayerTurn(eventLog);
        }

        public CpCard Draw(List<CpEvent> eventLog)
        {
            State.GuardWithException(CpGameState.MakingDecision);

            var drawingPlayer = CurrentPlayer;
            // Draw keeps the drawn card through Keep, so the turn has already moved on when the
            // forced-draw event is logged. drawingPlayer holds the player who drew.
            var drawn = DrawOne(eventLog);
            drawingPlayer.Receive(new[] { drawn }, eventLog);
            State = CpGameState.OutcomeAvailable;

            eventLog.Add(new CpForcedDrawEvent(drawingPlayer, drawn));

            return drawn;
        }

        public void SelectWildSuit(CpSuit suit, List<CpEvent> eventLog)
        {
            _currentWildSuit = suit;

            eventLog.Add(new CpSelectedSuitEvent(CurrentPlayer, suit));
        }

        /// <summary>
        /// Ranks players by hand size, largest first, and starts at 1. If several players have the
        /// same count, they keep their list order.
        /// </summary>
        public int? FindCurrentRank(CpPlayerId playerId) => Players.OrderByDescending((p) => p.Hand.Count).IndexOf((p) => p.Id == playerId) + 1;

        static List<CpCard> DefaultDeck() => CpDeck.GenerateCards().ToList();

        CpCard DrawTop() => _drawPile.Grab3(-1, out CpCard top);
        /// <summary>
        /// Each card is taken from the end of the draw pile, which counts as the top. Count must
        /// not exceed the pile size, because this path does not reclaim discards.
        /// </summary>
        CpCard[] DrawTop(int count) => Enumerable.Range(1, count).Select((i) => DrawTop()).ToArray();

        void PlayerDrawX(CpPlayer drawingPlayer, int count, CpPlayer instigator, List<CpEvent> eventLog)
        {
            eventLog.Add(new CpDrawXCardsEvent(drawingPlayer, count, instigator));
            if (count > 0) { drawingPlayer.Receive(Enumerable.Range(0, count).Select((i) => DrawOne(eventLog)).ToArray(), eventLog); }
        }
        CpCard DrawOne(List<CpEvent> eventLog)
        {
            // When the pile is empty, the top discard stays on the table. The rest of the discard
            // pile is shuffled and becomes the new draw pile, and is logged as reclaimed first.
            if (_drawPile.Count == 0)
            {
                // We can reclaim the discard pile by keeping the last card played off the discard pile, shuffling it, and turning it into a draw pile

                var last = _discardPile.Grab3(-1, out CpCard top);
                eventLog.Add(new CpDiscardsReclaimed(_discardPile.ToArray()));

                _drawPile.AddRange(_discardPile.Shuffled());
                _discardPile.Clear();

                _discardPile.Add(last);
            }
            return DrawTop();
        }

        void StartNextPlayerTurn(List<CpEvent> eventLog, bool nextPlayerForfeitsTurn = false)
        {
            // Order matters here. A reversal is applied before a skip, so the skip moves in the
            // new direction, and both happen before the current player advances.
            if (!CurrentPlayer.NonSelectableRemaining)
            {
                CurrentPlayer.Points = Players.Sum((p) => p.Hand.Sum((c) => c.Points));
                State = CpGameState.WinnerDetermined;
                eventLog.Add(new CpWonGameEvent(CurrentPlayer));
                return;
            }
            ReservePlayDirection(eventLog);
            SkipNextPlayer(eventLog);

            PlayerDrawX(CurrentPlayer, 0, null, eventLog);
            // Adding the direction to the id moves one seat forward or back. This relies on the
            // list's wrap-around indexing.
            CurrentPlayer = Players[CurrentPlayer.Id + PlayDirection];

            if (nextPlayerForfeitsTurn)
            {
                StartNextPlayerTurn(eventLog);
            }
            else
            {
                State = !CurrentPlayer.NonSelectableRemaining ? CpGameState.WinnerDetermined : CpGameState.MakingDecision;
            }
        }

        void SkipNextPlayer(List<CpEvent> eventLog)
        {
            if (CurrentPlayer.SkipNextTurn)
            {
                CurrentPlayer.SkipNextTurn = false;
                CurrentPlayer = NextPlayer;
                PlayerDrawX(CurrentPlayer, 0, null, eventLog);
            }
        }

        void ReservePlayDirection(List<CpEvent> eventLog)
        {
            // With only two players, a reverse changes nothing, so the flag is left set and no
            // event is logged.
            if (CurrentPlayer.ReverseDirection && Players.Count > 2)
            {
                PlayDirection = PlayDirection.Invert();
                CurrentPlayer.ReverseDirection = false;

                eventLog.Add(new CpReverseEvent(CurrentPlayer));
            }
        }

        public CpCard? TopDiscard => _discardPile.Count > 0 ? _discardPile[^1] : null;

        public List<CpCard> DiscardPile => _discardPile.ToList();

        /// <summary>
        /// Pile of discarded cards on the table.<br/>
        /// <br/>
        /// This list should never be mutated from outside this class after construction.
        /// </summary>
        readonly List<CpCard> _discardPile;

        /// <summary>
        /// Pile of cards face-down on the table.<br/>
        /// <br/>
        /// This list should never be mutated from outside this class after construction.
        /// </summary>
        readonly List<CpCard> _drawPile;

        CpSuit? _currentWildSuit;

        const uint BinarySignature = 0xFAAAAAAF;
        const ushort BinaryVersion = 1;

        public void Write(BinaryWriter writer)
        {
            writer.Write(BinarySignature);
            writer.Write(BinaryVersion);

            writer.Write((int)State);
            writer.Write((int)PlayDirection);

            writer.Write(_currentWildSuit is { } suit ? (int)suit : -1);

            Players.Write(writer);

            {
                // A missing player or card is written as -1 cast to ushort, which is 65535. The
                // reader treats any index at or past its range as absent.
                writer.Write((ushort)(Players.IndexOf((p) => p == CurrentPlayer) ?? -1));
                writer.Write((ushort)(Players.IndexOf((p) => p == VulnerablePlayer) ?? -1));
                writer.Write((ushort)(DiscardOrKeepCard is { } keepCard ? keepCard.Order : -1));

                // Piles are stored as card orders, so each pile needs a count prefix. The ushort
                // count limits each pile to 65535 cards.
                writer.Write((ushort)_discardPile.Count);
                foreach (var card in _discardPile) { writer.Write((ushort)card.Order); }

                writer.Write((ushort)_drawPile.Count);
                foreach (var card in _drawPile) { writer.Write((ushort)card.Order); }
            }
        }

        public static Result<CpGame> Read(BinaryReader reader)
        {
            // The signature and version are checked before anything else, so a foreign stream or
            // one in a different layout fails early.
            if (reader.ReadUInt32() != BinarySignature) { return Failure<CpGame>("Signature mismatch"); }
            if (reader.ReadUInt16() != BinaryVersion) { return Failure<CpGame>("Version mismatch"); }

            var state = (CpGameState)reader.ReadInt32();
            if (ValidateState(state) == false) { return Failure<CpGame>("Invalid StateId"); }
            var playDirection = (CpPlayDirection)reader.ReadInt32();
            if (ValidatePlayDirection(playDirection) == false) { return Failure<CpGame>("Invalid PlayDirection"); }

            // A negative value means no wild suit; this mirrors the -1 that Write stores.
            var currentWildSuit = reader.ReadInt32();

            return CpPlayerList.Read(reader)
                .PipeSync((players) =>
                {
                    int read = reader.ReadUInt16();
                    var currentPlayer = read >= players.Count ? null : players[read];
                    read = reader.ReadUInt16();
                    var vulnerablePlayer = read >= players.Count ? null : players[read];
                    read = reader.ReadUInt16();
                    var discardOrKeepCard = read >= CpDeck.NCards ? null : (CpCard?)CpCardList.ByOrder(read);

                    int nDiscard = reader.ReadUInt16();
                    var discardPile = new List<CpCard>();
                    for (int i = 0; i < nDiscard; i++) { discardPile.Add(CpCardList.ByOrder(reader.ReadUInt16())); }

                    int nDraw = reader.ReadUInt16();
                    var drawPile = new List<CpCard>();
                    for (int i = 0; i < nDraw; i++) { drawPile.Add(CpCardList.ByOrder(reader.ReadUInt16())); }

                    return new CpGame(players, drawPile, discardPile)
                    {
                        State = state,
                        PlayDirection = playDirection,
                        _currentWildSuit = currentWildSuit switch { < 0 => null, var r => (CpSuit?)CpSuitList.ByOrder(r) },
                        CurrentPlayer = currentPlayer,
                        VulnerablePlayer = vulnerablePlayer,
                        DiscardOrKeepCard = discardOrKeepCard,
                    };
                });
        }

        static bool ValidateState(CpGameState state) => Enum.IsDefined(typeof(CpGameState), state);

        /// <summary>
        /// Only Forwards through Reverse are accepted, so NotSelected is rejected when reading.
        /// </summary>
        static bool ValidatePlayDirection(CpPlayDirection playDirection) => playDirection is >= CpPlayDirection.Forwards and <= CpPlayDirection.Reverse;

        /// <summary>
        /// A game state suitable for testing - it has no pre-played state and is immediately ready for receiving actions.
        /// </summary>
        /// <returns>The default cards playing implementation with the given player names.</returns>
        /// <exception cref="ArgumentException">If <paramref name="names"/> doesn't meet <see cref="CpPlayerList.MinPlayerCount"/>, <see cref="CpPlayerList.MaxPlayerCount"/> or has any <see langword="null"/> or <see
        /// cref="string.Empty"/> elements.</exception>
        public static CpGame CreateDefault(IEnumerable<string> names)
        {
            var playerList = CpPlayerList.WithDealerAndFirst(names);
            var allCards = DefaultDeck();
            var drawPile = allCards.Shuffled().ToList();
            // Takes NInitialCardsDealt × players + 1 cards off the shuffled draw pile. The first
            // player receives these, and the last of them is the current card.
            var discardPile = drawPile.Shifted3(NInitialCardsDealt * playerList.Count + 1, (start, length) => start.Head(length)).ToList();

            // Dealer is randomly selected
            var dealer = playerList[CpPlayerId.Random.Index];

            // First card is next person relative to dealer
            var firstPlayer = playerList[dealer.Id + (CpPlayerId)1];
            firstPlayer.Receive(discardPile, new List<CpEvent>());

            // Part of the cool thing about doing it this way is that no matter how many players are playing, the next person up is always the person to right of the
            // dealer
            foreach (var player in playerList)
            {
                // This count is the opposite of DealCards: here the first player gets one card
                // fewer.
                int count = (player == firstPlayer) ? NInitialCardsDealt : NInitialCardsDealt + 1;
                var cards = drawPile.Shifted3((drawPile.Count - 1) - count, (start, length) => start.Shifted3(length, (x, _) => x)).ToArray();
                player.Receive(cards, new List<CpEvent>());
            }

            return new CpGame(playerList, drawPile, discardPile)
            {
                State = CpGameState.MakingDecision,
                CurrentPlayer = firstPlayer,
                DiscardOrKeepCard = discardPile.Shift(-1),
            };
        }
    }
}

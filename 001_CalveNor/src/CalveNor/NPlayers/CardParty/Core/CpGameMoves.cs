using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
	// The move-by-move face of the game the controllers drive; events go to EventLog.
	public partial class CpGame
	{
		public readonly List<CpEvent> EventLog = new List<CpEvent>();

		CpCard _drawnCard;
		bool _wildPlayed;

		public CpGame(CpPlayerList players, List<CpCard> drawPile, List<CpCard> discardPile)
		{
			Players = players;
			_drawPile = drawPile;
			_discardPile = discardPile;
		}

		public CpGame(int nPlayers = 4) : this(CpPlayerList.WithDealerAndFirst(Enumerable.Range(0, nPlayers).Select((i) => i == 0 ? "You" : "Bot" + i)), DefaultDeck().Shuffled(), new List<CpCard>())
		{
		}

		public CpPlayer Focus => CurrentPlayer;
		public CpCard? Request => DiscardOrKeepCard;
		public bool IsGameOver => State == CpGameState.WinnerDetermined;
		public CpCard DrawnCard => _drawnCard;
		public CpPlayer WinnerPlayer => IsGameOver ? Players.FirstOrDefault((p) => !p.NonSelectableRemaining) : null;

		public CpMove ExpectedMove => IsGameOver ? CpMove.GameOver
			: TopDiscard is { IsAce: true } && _currentWildSuit == null ? CpMove.Suit
			// A turn begun with one card opens with its declaration, once
			: State == CpGameState.MakingDecision && CurrentPlayer.IsVulnerable && VulnerablePlayer != CurrentPlayer ? CpMove.Declare
			: State == CpGameState.OutcomeAvailable ? CpMove.Discard : CpMove.Draw;

		// Every card on the table: in the hands and the two piles
		public IEnumerable<CpCard> AllCardReferences => Players.SelectMany((p) => p.Hand).Concat(_drawPile).Concat(_discardPile);
		public CpPenalty Penalty { get; } = new CpPenalty();
		public List<CpCard> DrawPile => _drawPile.ToList();

		public IEnumerable<CpPlayer> PlayersIn(CpPlayerState state) => Players.Where((p) => p.NonSelectableRemaining == (state == CpPlayerState.Playing));

		public Result<T> GuardedExecution<T>(Func<bool> guard, CpPhaseAction action, T value) => guard() ? Success(value) : Failure<T>($"{action} is not allowed now");

		public void Start()
		{
			PlayDirection = CpPlayDirection.Forwards;
			SelectDealer(EventLog);
			DealCards(EventLog);
		}

		public void Draw() => _drawnCard = Draw(EventLog);

		public void Keep(CpCard card) => Keep(card, EventLog);

		public void Discard(CpCard card)
		{
			_wildPlayed = card.IsAce && CanDiscard(card) && CurrentPlayer.Hand.Contains(card);
			Discard(card, EventLog);
		}

		// Chosen after a wild is played (the turn then passes) or for a wild turned up at the start
		public void SelectSuit(CpSuit suit)
		{
			SelectWildSuit(suit, EventLog);
			if (_wildPlayed)
			{
				_wildPlayed = false;
				StartNextPlayerTurn(EventLog);
			}
		}

		public void ToBinary(BinaryWriter writer) => Write(writer);

		public bool LoadCheckPoint(BinaryReader reader)
		{
			Result<CpGame> read = Read(reader);
			if (read.IsFailure) { return false; }
			CpGame game = read.Data;
			Players = game.Players;
			_drawPile.Clear();
			_drawPile.AddRange(game._drawPile);
			_discardPile.Clear();
			_discardPile.AddRange(game._discardPile);
			State = game.State;
			PlayDirection = game.PlayDirection;
			_currentWildSuit = game._currentWildSuit;
			CurrentPlayer = game.CurrentPlayer;
			VulnerablePlayer = game.VulnerablePlayer;
			DiscardOrKeepCard = game.DiscardOrKeepCard;
			// A wild on a played pile (not the one turned up at the start) still passes the turn once its suit is chosen
			_wildPlayed = ExpectedMove == CpMove.Suit && _discardPile.Count > 1;
			// The table is shown again from the player to move
			EventLog.Add(new CpBeganGameEvent(CurrentPlayer, CurrentPlayer));
			return true;
		}

		static Result<T> Failure<T>(string message) => Result<T>.Failure(Result.Error(message));
		static Result<T> Success<T>(T value) => Result<T>.Success(value);
	}
}

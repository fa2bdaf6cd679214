/*
 * Byte-backed enums name the card game's events, states, play directions, seats, ranks and suits.
 * ICpAi lists the choices a computer seat makes about a game. Int-based enums name instructions,
 * HUD moves, phase actions and player states.
 */
using System;

namespace CalveNor.NPlayers.CardParty.Core
{
	public enum CpEventKind : byte
	{
		// Fields
		WonDealerDraw = 0,
		CardsDealt = 1,
		PlayerTurnStarted = 2,
		Skipped = 3,
		Reversed = 4,
		DrewX = 5,
		Drew = 6,
		Kept = 7,
		Discarded = 8,
		SelectedSuit = 9,
		DeclaredLastCard = 10,
		LostLastCardChallenge = 11,
		DiscardsReclaimed = 12,
		WonGame = 13,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpGameState : byte
	{
		/// <summary>
		/// The game counts WinnerDetermined as over, and expects a discard while in
		/// OutcomeAvailable.
		/// </summary>
		AwaitingDealer = 0,
		AwaitingCardDealing = 1,
		MakingDecision = 2,
		OutcomeAvailable = 3,
		WinnerDetermined = 4,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpPlayDirection : byte
	{
		/// <summary>
		/// NotSelected is the zero default; the game's Start sets Forwards.
		/// </summary>
		NotSelected = 0,
		Forwards = 1,
		Reverse = 2,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpPlayerKind : byte
	{
		// Major: the seat played on this device; Spectator: a computer seat
		Local = 0,
		Major = 1,
		Spectator = 2,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpRank : byte
	{
		// Fields
		Zero = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,
		Nine = 9,
		/// <summary>
		/// Ranks up to Nine are number cards: a one-card hand counts as a lone number only when its
		/// rank is at most Nine, so action ranks must stay after it.
		/// </summary>
		Skip = 10,
		DrawTwo = 11,
		Reverse = 12,
		Wild = 13,
		DrawFour = 14,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpSuit : byte
	{
		// Fields
		Red = 0,
		/// <summary>
		/// The HUD's colour buttons cast their int straight to this enum, so Red through Blue must
		/// keep the values 0 to 3.
		/// </summary>
		Yellow = 1,
		Green = 2,
		Blue = 3,
		/// <summary>
		/// Black shares Wild's value 4, so the two compare equal.
		/// </summary>
		Wild = 4,
		// No suit chosen yet
		None = 5,
		// The wild cards' own colour
		Black = Wild,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public interface ICpAi
	{
		// Methods

		CpSuit PickSuit(CpGame game);

		Nullable<CpCard> PickDiscardOrDraw(CpGame game);

		bool ShouldKeep(CpGame game, CpCard card);

		bool ShouldDeclareLastCard(CpGame game);

		bool ShouldChallengeLastCard(CpGame game);
	}

	public enum CpInstruction { None, SkipTurn, SkipPlayerFromTurn, Reverse, ForcePlayerToDrawCards, ForcePlayerToDrawCardsAndChooseSuit, ChooseSuit, FlipPlayableCard, Reclaim }

	public enum CpMove { Draw, Discard, Suit, Declare, Play, GameOver }

	public enum CpPhaseAction { ChangeSuit, DeclareLast, ChallengeLastCard }

	public enum CpPlayerState { Playing, Out }
}

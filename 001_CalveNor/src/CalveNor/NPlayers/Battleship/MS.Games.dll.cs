using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	// Namespace: CalveNor.NPlayers.Battleship
	[Serializable]
	public class BattleshipAudio
	{
		// Fields
		public AudioClip Shoot; // 0x10
		public AudioClip Hit; // 0x18
		public AudioClip Miss; // 0x20
		public AudioClip ShipDestroyed; // 0x28
		public AudioClip Win; // 0x30
		/// <summary>
		/// Header only groups the following clips under a caption in the inspector and has no
		/// effect at runtime.
		/// </summary>
		[Header("Placement")]
		public AudioClip DragShip; // 0x38
		public AudioClip PlaceShip; // 0x40
		public AudioClip RotateShip; // 0x48
	}

	// Namespace: CalveNor.NPlayers.Battleship
	[Serializable]
	public class BattleshipMultiplayerSettings
	{
		// Fields
		public float CellSize; // 0x20
		/// <summary>
		/// Serialized list; an empty list gives a fleet with no ships to place.
		/// </summary>
		public List<BattleshipShip> Ships; // 0x28
	}
}

namespace CalveNor.NPlayers.CardParty.Core
{
	// Namespace: CalveNor.NPlayers.CardParty.Core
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
		// Fields
		SelectDealer = 0,
		DealerSelected = 1,
		PlayerTurnSelectWildInitialDiscard = 2,
		PlayerTurnDiscardOrDraw = 3,
		PlayerTurnDiscardOrKeep = 4,
		PlayerTurnSelectWild = 5,
		GameOver = 6,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpPlayDirection : byte
	{
		// Fields
		Clockwise = 0,
		CounterClockwise = 1,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public enum CpPlayerKind : byte
	{
		// Fields
		User = 0,
		Cpu = 1,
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
		Yellow = 1,
		Green = 2,
		Blue = 3,
		/// <summary>
		/// Wild is a suit as well as a rank, so a wild card carries Wild in both fields until a
		/// suit is selected.
		/// </summary>
		Wild = 4,
	}

	// Namespace: CalveNor.NPlayers.CardParty.Core
	public interface ICpAi
	{
		// Methods

		CpSuit PickSuit(CpGame game);

		/// <summary>
		/// The result is nullable: a card means discard it, and no value leaves the draw path.
		/// </summary>
		Nullable<CpCard> PickDiscardOrDraw(CpGame game);

		bool ShouldKeep(CpGame game, CpCard card);

		bool ShouldDeclareLastCard(CpGame game);

		bool ShouldChallengeLastCard(CpGame game);
	}
}

/*
 * Event classes record each action of the card game for the game's EventLog. Each event tells the
 * HUD which move it shows through Move, and writes its own data to a binary stream through Write,
 * often its players' ids and its cards. The base class's hidden-card, penalty and draw members
 * return empty values, so only the subclasses' own fields carry data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
	public abstract class CpEvent
	{
		// The move the HUD shows this event as
		public virtual CpMove Move => CpMove.Play;

		// The player who declared their last card, and that card
		public virtual CpPlayer PreviousPlayer => null;
		public virtual CpCard? DeclaredCard => null;

		// An event on this table hides no card and carries no penalty: cards are shown as the game's hands hold them
		public List<CpCard> HiddenCards => new List<CpCard>();
		public CpPenalty Penalty => new CpPenalty();
		public CpInstruction Instruction => CpInstruction.None;
		public CpCard[] DrawnCards => Array.Empty<CpCard>();
		public List<CpCardMove> Moves => new List<CpCardMove>();
		public CpPlayerId ReceiverId => default;
		public CpCard[] PlayedCards => Array.Empty<CpCard>();

		/// <summary>
		/// Each subclass writes its own fields, such as player ids, counts, text or cards.
		/// </summary>
		protected abstract void Write(BinaryWriter writer);

		protected static Result<T> Failure<T>(string message) => Result<T>.Failure(Result.Error(message));
		protected static Result<T> Success<T>(T value) => Result<T>.Success(value);
	}

	// Cards owed by a player, and the card that made them owe
	public class CpPenalty
	{
		public readonly List<CpCard> Cards = new List<CpCard>();
		public CpPlayerId OwnerId;
		public CpInstruction Instruction;
	}

	public struct CpCardMove
	{
		public CpCard Card;
		public CpCard OriginalCard;
	}

	// What the HUD shows as a card played (or kept) by a player
	public class CpPlayedCardEvent : CpEvent
	{
		public CpPlayer CpPlayer;
		public CpCard? Card;
		/// <summary>
		/// The card is written only when one is set, so a null Card adds nothing after the id.
		/// </summary>
		protected override void Write(BinaryWriter writer) { CpPlayer.Id.Write(writer); Card?.Write(writer); }
	}

	public class CpBeganGameEvent : CpPlayedCardEvent
	{
		public readonly CpPlayer Dealer;
		public readonly CpPlayer FirstPlayer;
		/// <summary>
		/// Only Dealer and FirstPlayer are set; the inherited player and card stay null, and a
		/// checkpoint load passes the player to move as both.
		/// </summary>
		public CpBeganGameEvent(CpPlayer dealer, CpPlayer firstPlayer) { Dealer = dealer; FirstPlayer = firstPlayer; }
		protected override void Write(BinaryWriter writer) { Dealer.Id.Write(writer); FirstPlayer.Id.Write(writer); }
	}

	public class CpStaticEvent : CpPlayedCardEvent
	{
		public readonly string Text;
		public CpStaticEvent(string text) { Text = text; }
		public override string ToString() => Text;
		/// <summary>
		/// BinaryWriter writes the string with its length first.
		/// </summary>
		protected override void Write(BinaryWriter writer) => writer.Write(Text);
	}

	public class CpHandledCardEvent : CpPlayedCardEvent
	{
		public readonly CpPlayer Player;
		public readonly CpCard? Discarded;
		public readonly CpCard[] Cards;
		/// <summary>
		/// Card takes the first of cards, so cards must hold at least one card or the constructor
		/// throws; with cards A and B, Card is A.
		/// </summary>
		public CpHandledCardEvent(CpPlayer player, CpCard? discarded, CpCard[] cards) { Player = CpPlayer = player; Discarded = discarded; Cards = cards; Card = cards[0]; }
		public override CpMove Move => Discarded.HasValue ? CpMove.Discard : CpMove.Play;
		/// <summary>
		/// The cards are written one after another with no count before them.
		/// </summary>
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); foreach (CpCard card in Cards) { card.Write(writer); } }
	}

	// A draw of one card
	public class CpForcedDrawEvent : CpDrawXCardsEvent
	{
		public readonly CpCard Card;
		/// <summary>
		/// Count is 1 and no instigator is set; Write writes the card in place of the count.
		/// </summary>
		public CpForcedDrawEvent(CpPlayer player, CpCard card) : base(player, 1, null) { Card = card; }
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); Card.Write(writer); }
	}

	public class CpDrawXCardsEvent : CpEvent
	{
		public readonly CpPlayer Player;
		public readonly int Count;
		public readonly CpPlayer Instigator;
		/// <summary>
		/// Instigator may be null, as when a player's Receive logs the cards it took.
		/// </summary>
		public CpDrawXCardsEvent(CpPlayer player, int count, CpPlayer instigator) { Player = player; Count = count; Instigator = instigator; }
		public override CpMove Move => CpMove.Draw;
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); writer.Write(Count); }
	}

	public class CpReverseEvent : CpPlayedCardEvent
	{
		public readonly CpPlayer Player;
		public CpReverseEvent(CpPlayer player) { Player = player; }
		protected override void Write(BinaryWriter writer) => Player.Id.Write(writer);
	}

	public partial class CpSelectedSuitEvent
	{
		public CpSelectedSuitEvent(CpPlayer player, CpSuit suit) { Player = player; Suit = suit; }
		public override CpMove Move => CpMove.Suit;
	}

	public partial class CpDeclaredLastCard
	{
		public readonly CpCard[] CardsDrawn;
		public CpDeclaredLastCard(CpPlayer player, CpCard[] cardsDrawn = null) { Player = player; CardsDrawn = cardsDrawn; }
		public override CpMove Move => CpMove.Declare;
		/// <summary>
		/// DeclaredCard reads the hand when asked, not when the event was made: a hand holding only
		/// card A gives A, an empty hand gives null.
		/// </summary>
		public override CpPlayer PreviousPlayer => Player;
		public override CpCard? DeclaredCard => Player.Hand.Count > 0 ? Player.Hand[^1] : null;
	}

	public partial class CpLostLastCardChallenge
	{
		public CpLostLastCardChallenge(CpPlayer challenger, CpPlayer loser) { Challenger = challenger; Loser = loser; }
		// Shown with the last-card declarations
		public override CpMove Move => CpMove.Declare;
	}

	public partial class CpDiscardsReclaimed
	{
		public CpDiscardsReclaimed(CpCard[] reclaimed) { Reclaimed = reclaimed; }
		// Shows no card of its own: the HUD shows the table as it now stands
		public override CpMove Move => CpMove.Declare;
	}

	public partial class CpWonGameEvent
	{
		public CpWonGameEvent(CpPlayer winner) { Winner = winner; }
		public override CpMove Move => CpMove.GameOver;
	}
}

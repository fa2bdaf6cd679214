using System.IO;
using System.Linq;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
	public abstract class CpEvent
	{
		// The move the HUD shows this event as
		public virtual CpMove Move => CpMove.Play;

		protected abstract void Write(BinaryWriter writer);

		protected static Result<T> Failure<T>(string message) => Result<T>.Failure(Result.Error(message));
		protected static Result<T> Success<T>(T value) => Result<T>.Success(value);
	}

	public class CpBeganGameEvent : CpEvent
	{
		public readonly CpPlayer Dealer;
		public readonly CpPlayer FirstPlayer;
		public CpBeganGameEvent(CpPlayer dealer, CpPlayer firstPlayer) { Dealer = dealer; FirstPlayer = firstPlayer; }
		protected override void Write(BinaryWriter writer) { Dealer.Id.Write(writer); FirstPlayer.Id.Write(writer); }
	}

	public class CpStaticEvent : CpEvent
	{
		public readonly string Text;
		public CpStaticEvent(string text) { Text = text; }
		public override string ToString() => Text;
		protected override void Write(BinaryWriter writer) => writer.Write(Text);
	}

	public class CpHandledCardEvent : CpEvent
	{
		public readonly CpPlayer Player;
		public readonly CpCard? Discarded;
		public readonly CpCard[] Cards;
		public CpHandledCardEvent(CpPlayer player, CpCard? discarded, CpCard[] cards) { Player = player; Discarded = discarded; Cards = cards; }
		public override CpMove Move => Discarded.HasValue ? CpMove.Discard : CpMove.Play;
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); foreach (CpCard card in Cards) { card.Write(writer); } }
	}

	public class CpForcedDrawEvent : CpEvent
	{
		public readonly CpPlayer Player;
		public readonly CpCard Card;
		public CpForcedDrawEvent(CpPlayer player, CpCard card) { Player = player; Card = card; }
		public override CpMove Move => CpMove.Draw;
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); Card.Write(writer); }
	}

	public class CpDrawXCardsEvent : CpEvent
	{
		public readonly CpPlayer Player;
		public readonly int Count;
		public readonly CpPlayer Instigator;
		public CpDrawXCardsEvent(CpPlayer player, int count, CpPlayer instigator) { Player = player; Count = count; Instigator = instigator; }
		public override CpMove Move => CpMove.Draw;
		protected override void Write(BinaryWriter writer) { Player.Id.Write(writer); writer.Write(Count); }
	}

	public class CpReverseEvent : CpEvent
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
	}

	public partial class CpLostLastCardChallenge
	{
		public CpLostLastCardChallenge(CpPlayer challenger, CpPlayer loser) { Challenger = challenger; Loser = loser; }
	}

	public partial class CpDiscardsReclaimed
	{
		public CpDiscardsReclaimed(CpCard[] reclaimed) { Reclaimed = reclaimed; }
	}

	public partial class CpWonGameEvent
	{
		public CpWonGameEvent(CpPlayer winner) { Winner = winner; }
		public override CpMove Move => CpMove.GameOver;
	}
}

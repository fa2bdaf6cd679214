/*
 * Models one card of a colour-matching card game as an immutable value. From its deck order, rank
 * and suit follow its instruction, points, draw penalty and playability. CpDeck builds the deck
 * once into CpCardList.All, where each card's Order equals its index, and ReadCard decodes a rank
 * byte and a suit byte by searching that array. The extension members add byte reading and
 * writing, state guards and small colour and list helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
	public readonly struct CpCard : IEquatable<CpCard>
	{
		public const int RankBytesLength = 1;
		public const int SuitBytesLength = 1;
		const byte HiddenByte = 255;

		/// <summary>
		/// Order -1 makes it hidden, and the Wild suit makes it an ace.
		/// </summary>
		public static readonly CpCard ForHiddenUse = new CpCard(-1, CpRank.Zero, CpSuit.Wild);

		public readonly int Order;
		public readonly CpRank Rank;
		public readonly CpSuit Suit;

		public CpCard(int order, CpRank rank, CpSuit suit)
		{
			Order = order;
			Rank = rank;
			Suit = suit;
		}

		// A card shown on the table outside the deck: a wild with its chosen colour, the card of an instruction
		public CpCard(CpRank rank, CpSuit suit) : this(0, rank, suit)
		{
		}

		/// <summary>
		/// Both skip instructions map to Skip, and Instruction maps Skip back to SkipTurn only, so
		/// SkipPlayerFromTurn does not survive the round trip.
		/// </summary>
		public CpCard(CpInstruction instruction, CpSuit suit) : this(instruction switch
		{
			CpInstruction.SkipTurn or CpInstruction.SkipPlayerFromTurn => CpRank.Skip,
			CpInstruction.Reverse => CpRank.Reverse,
			CpInstruction.ForcePlayerToDrawCards => CpRank.DrawTwo,
			CpInstruction.ForcePlayerToDrawCardsAndChooseSuit => CpRank.DrawFour,
			CpInstruction.ChooseSuit => CpRank.Wild,
			_ => CpRank.Zero,
		}, suit)
		{
		}

		public bool IsHidden => Order < 0;
		public int CardId => Order;
		/// <summary>
		/// Relies on the number ranks sitting at or below Nine in CpRank.
		/// </summary>
		public bool IsRegularCard => Rank <= CpRank.Nine;
		public bool IsSpecial => !IsRegularCard;
		public CpInstruction Instruction => Rank switch
		{
			CpRank.Skip => CpInstruction.SkipTurn,
			CpRank.Reverse => CpInstruction.Reverse,
			CpRank.DrawTwo => CpInstruction.ForcePlayerToDrawCards,
			CpRank.DrawFour => CpInstruction.ForcePlayerToDrawCardsAndChooseSuit,
			CpRank.Wild => CpInstruction.ChooseSuit,
			_ => CpInstruction.None,
		};
		// Wild cards ("aces") take any suit
		public bool IsAce => Suit == CpSuit.Wild;
		public CpSuit? KeepSuit => null;
		public CpSuit? DiscardSuit => IsAce ? null : Suit;
		/// <summary>
		/// Numbers match by their value and each action by 100 plus its rank, so a red Skip matches
		/// a blue Skip but never a number. Wild and DrawFour get no number.
		/// </summary>
		public int? DiscardNumber => Rank <= CpRank.Nine ? (int)Rank : Rank == CpRank.Wild || Rank == CpRank.DrawFour ? null : 100 + (int)Rank;
		public int Draw => Rank == CpRank.DrawTwo ? 2 : Rank == CpRank.DrawFour ? 4 : 0;
		/// <summary>
		/// Numbers score their face value, wild-suited cards 50 and the other actions 20.
		/// </summary>
		public int Points => Rank <= CpRank.Nine ? (int)Rank : IsAce ? 50 : 20;

		/// <summary>
		/// Aces play on anything. Otherwise the suit must equal the given suit or the number must
		/// match the request's, e.g. a blue seven on a red seven.
		/// </summary>
		public bool CanPlay(CpSuit? suit, CpCard? request) => IsAce || DiscardSuit == suit || (DiscardNumber != null && DiscardNumber == request?.DiscardNumber);

		// Every card a player holds is known to them here, so its rank is already shown
		public void RevealRank()
		{
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write((byte)Rank);
			writer.Write((byte)Suit);
		}

		/// <summary>
		/// Two HiddenByte values stand in for rank and suit, so the output keeps the same two-byte
		/// length as Write.
		/// </summary>
		public void WriteHidden(BinaryWriter writer)
		{
			writer.Write(HiddenByte);
			writer.Write(HiddenByte);
		}

		public static CpCard Read(BinaryReader reader) => ReadCard(reader.ReadBytes(RankBytesLength), reader.ReadBytes(SuitBytesLength)).Data;

		/// <summary>
		/// A linear search that returns the first card matching both bytes; since copies share rank
		/// and suit, the lower-ordered copy comes back. Only the first byte of each array is read.
		/// </summary>
		public static Result<CpCard> ReadCard(byte[] rankBytes, byte[] suitBytes)
		{
			foreach (CpCard card in CpCardList.All)
			{
				if ((byte)card.Rank == rankBytes[0] && (byte)card.Suit == suitBytes[0]) { return card; }
			}
			return Result<CpCard>.Failure(Result.Error("Unknown card"));
		}

		// The two copies of a card are alike
		public bool Equals(CpCard other) => Rank == other.Rank && Suit == other.Suit && IsHidden == other.IsHidden;
		public override bool Equals(object obj) => obj is CpCard other && Equals(other);
		/// <summary>
		/// Uses only rank and suit, so equal cards, which ignore Order, hash alike; e.g. rank value
		/// 3 and suit value 2 give 26.
		/// </summary>
		public override int GetHashCode() => (int)Rank * 8 + (int)Suit;
		public override string ToString() => IsAce ? Rank.ToString() : $"{Suit} {Rank}";
	}

	public static class CpDeck
	{
		public const int NDiscardNumbers = 10;
		public static int NCards => CpCardList.Count;

		// One zero, two of each other number and action per colour, four of each wild
		public static IEnumerable<CpCard> GenerateCards()
		{
			int order = 0;
			for (CpSuit suit = CpSuit.Red; suit < CpSuit.Wild; suit++)
			{
				for (CpRank rank = CpRank.Zero; rank <= CpRank.Reverse; rank++)
				{
					// Order rises by one per card, so ByOrder can index All directly.
					for (int i = rank == CpRank.Zero ? 1 : 0; i < 2; i++) { yield return new CpCard(order++, rank, suit); }
				}
			}
			// The first four are Wild and the next four DrawFour, all in the Wild suit.
			for (int i = 0; i < 8; i++) { yield return new CpCard(order++, i < 4 ? CpRank.Wild : CpRank.DrawFour, CpSuit.Wild); }
		}
	}

	public static class CpCardList
	{
		public static readonly CpCard[] All = CpDeck.GenerateCards().ToArray();
		public static int Count => All.Length;
		public static CpCard ByOrder(int order) => All[order];
	}

	public static class CpSuitList
	{
		public static CpSuit ByOrder(int order) => (CpSuit)order;
	}

	public static class CpEnumExtensions
	{
		extension(CpSuit suit)
		{
			public static CpSuit Read(BinaryReader reader) => (CpSuit)reader.ReadByte();
			public void Write(BinaryWriter writer) => writer.Write((byte)suit);
		}

		extension(CpPlayerKind kind)
		{
			public static int ByteLength => 1;
			public static Result<CpPlayerKind> ReadKind(byte[] bytes) => Enum.IsDefined(typeof(CpPlayerKind), bytes[0]) ? (CpPlayerKind)bytes[0] : Result<CpPlayerKind>.Failure(Result.Error("Invalid kind"));
			public void WriteKind(BinaryWriter writer) => writer.Write((byte)kind);
		}

		extension(CpGameState state)
		{
			public string Text => state.ToString();
			public void GuardWithException(CpGameState expected)
			{
				if (state != expected) { throw new InvalidOperationException($"{expected} is required, not {state}"); }
			}
		}

		public static string GetShorthand(this CpRank rank) => ((int)rank).ToString();

		/// <summary>
		/// Wild and any other suit show black.
		/// </summary>
		public static UnityEngine.Color GetUnityColor(this CpSuit suit) => suit switch
		{
			CpSuit.Red => UnityEngine.Color.red,
			CpSuit.Yellow => UnityEngine.Color.yellow,
			CpSuit.Green => UnityEngine.Color.green,
			CpSuit.Blue => UnityEngine.Color.blue,
			_ => UnityEngine.Color.black,
		};

		public static UnityEngine.Color WithA(this UnityEngine.Color color, float a) => color.SetAlpha(a);

		public static CpCard[] AsArray(this List<CpCard> cards) => cards.ToArray();

		public static CpCard[] AsArray(this CpCard card) => new[] { card };

		// The top card: the last one added
		public static CpCard Peek(this List<CpCard> cards) => cards[^1];

		/// <summary>
		/// Only Reverse becomes Forwards; every other value becomes Reverse.
		/// </summary>
		public static CpPlayDirection Invert(this CpPlayDirection direction) => direction == CpPlayDirection.Reverse ? CpPlayDirection.Forwards : CpPlayDirection.Reverse;
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalveNor.SyviRex.Functional;

namespace CalveNor.NPlayers.CardParty.Core
{
	public partial class CpPlayer
	{
		public CpPlayer(CpPlayerId id, CpPlayerKind kind, string name, List<CpCard> hand)
		{
			Id = id;
			Kind = kind;
			Name = name;
			Hand = hand;
		}

		public static CpPlayer Create(CpPlayerKind kind, string name) => new CpPlayer(CpPlayerId.FromIndex(0), kind, name, new List<CpCard>());

		public CpPlayer CardPartyPlayer => this;
		public string DisplayName => Name;
		public List<CpCard> Cards => Hand;
		public List<CpCard> ActiveCards => Hand;
		public CpPlayerId PlayerId => Id;
		public bool IsCpuPlayer => Kind != CpPlayerKind.Major;
		public int Points { get; set; }
		public bool SkipNextTurn { get; set; }
		public bool ReverseDirection { get; set; }
		public bool MustDrawCards { get; set; }
		public bool OutcomeChallenged { get; set; }
		public bool IsVulnerable => Hand.Count == 1;
		public bool OnlyRemainingDiscardNumber => Hand.Count == 1 && Hand[0].Rank <= CpRank.Nine;
		// Still holds cards, so is still in the game
		public bool NonSelectableRemaining => Hand.Count > 0;

		public bool ReceivingHands() => true;

		public void Receive(IEnumerable<CpCard> cards, List<CpEvent> eventLog)
		{
			int count = Hand.Count;
			Hand.AddRange(cards);
			eventLog.Add(new CpDrawXCardsEvent(this, Hand.Count - count, null));
		}

		// Takes the card out of the hand; skip, draw and reverse cards mark what happens at the turn's end
		public void Handle(CpCard card)
		{
			Hand.Remove(card);
			SkipNextTurn |= card.Rank == CpRank.Skip || card.Draw > 0;
			ReverseDirection |= card.Rank == CpRank.Reverse;
		}

		// The card at index (negative counts from the end) shown to the challenger
		public CpCard DrawFor(CpPlayer challenger, int index) => Hand[index < 0 ? Hand.Count + index : index];
	}

	public partial class CpPlayerList
	{
		public CpPlayerList(IReadOnlyList<CpPlayer> players)
		{
			_players = players;
		}

		// Seat 0 is played on this device, the others by the computer
		public static CpPlayerList WithDealerAndFirst(IEnumerable<string> names)
		{
			List<string> list = names.ToList();
			if (list.Count < MinPlayerCount || list.Count > MaxPlayerCount || list.Any(string.IsNullOrEmpty)) { throw new ArgumentException(nameof(names)); }
			return new CpPlayerList(list.Select((name, i) => new CpPlayer(CpPlayerId.FromIndex(i), i == 0 ? CpPlayerKind.Major : CpPlayerKind.Spectator, name, new List<CpCard>())).ToList());
		}

		public CpPlayerId NextPlayerFrom(CpPlayerId from, CpPlayDirection direction) => this[from + direction].Id;

		// Each player is written with its length first, as a player's read takes the rest of its stream
		public void Write(BinaryWriter writer)
		{
			writer.Write((byte)Count);
			foreach (CpPlayer player in _players)
			{
				MemoryStream stream = new MemoryStream();
				player.Write(new BinaryWriter(stream));
				writer.Write((ushort)stream.Length);
				writer.Write(stream.ToArray());
			}
		}

		public static Result<CpPlayerList> Read(BinaryReader reader)
		{
			int count = reader.ReadByte();
			List<CpPlayer> players = new List<CpPlayer>();
			for (int i = 0; i < count; i++)
			{
				BinaryReader playerReader = new BinaryReader(new MemoryStream(reader.ReadBytes(reader.ReadUInt16())));
				Result<CpPlayer> player = CpPlayer.Read(playerReader, CpPlayerId.FromIndex(i));
				if (player.IsFailure) { return player.ForwardFailure<CpPlayerList>(); }
				players.Add(player.Data);
			}
			return new CpPlayerList(players);
		}
	}
}

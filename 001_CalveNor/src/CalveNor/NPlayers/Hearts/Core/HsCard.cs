/*
 * Converts between cards and ids 0 to 51 and names the four seats in play order. HsCard builds its
 * id from suit and rank, and the extensions recover the suit and rank by dividing by 13 and taking
 * the remainder. The other helpers give an id as a sort key, a seat's table order (null for
 * Invalid), a highest-first sort and an empty array of 13 tricks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.Hearts.Core
{
	// Card id = suit * 13 + rank (HsSuit and HsRank order).
	public enum HsCardId
	{
		Invalid = -1,
		Heart1 = 0,
		HeartQ = 10,
		Heart13 = 12,
		Red2ID = 13,
		Clubs2 = 26,
		ClubsQueen = 36,
		Spade3 = 40,
		SpadesQueen = 49,
		queenOfSpades = SpadesQueen
	}

	public enum HsPlayerId
	{
		Invalid = -1,
		South = 0,
		West = 1,
		North = 2,
		East = 3
	}

	public readonly record struct HsCard(HsSuit suit, HsRank rank)
	{
		public static readonly HsCard QueenOfSpades = new HsCard(HsSuit.Spades, HsRank.Queen);

		/// <summary>
		/// The queen of spades gives 3 × 13 + 10 = 49, which is SpadesQueen.
		/// </summary>
		public HsCardId id => (HsCardId)((int)suit * 13 + (int)rank);

		public static HsCardId ToHsCardId(HsCard card) => card.id;
	}

	public static class HsCardExtensions
	{
		public static HsSuit SuitId(this HsCardId id) => (HsSuit)((int)id / 13);

		public static HsCard ToHsCard(this HsCardId id) => new HsCard(id.SuitId(), (HsRank)((int)id % 13));

		// Sort key of a hand: suits in a row, ranks rising.
		public static int From(this HsCardId id) => (int)id;

		public static int? GetTableOrder(this HsPlayerId id) => id == HsPlayerId.Invalid ? null : (int)id;

		// Highest first.
		public static IEnumerable<T> HiSort<T>(this IEnumerable<T> items, Func<T, HsCardId> key) => items.OrderByDescending(key);
	}

	public static class EnumArrayHelper
	{
		public static T[] EmptyHearts<T>() => new T[HsGame.TrickMax];
	}
}

/*
 * Holds the state of one Hearts round: how many tricks have been played, the trick in progress,
 * whether hearts are broken, per-player stats, discards and any moon-shot player.
 * ResolveCurrentTrick closes the current trick: it credits hearts and the queen flag, stores the
 * trick in Tricks, and then calls StartNextTrick to replace it. GetCurrentWinners picks a winner
 * for the trick in progress without changing any state. FlatRound copies the round to and from a
 * plain form whose enums are stored as ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.Hearts.Core
{
	public partial class HsRound
	{
		// Token: 0x170002DE RID: 734
		public int NTricksPlayed { get; private set; }

		// Token: 0x170002DF RID: 735
		public bool PassPhaseComplete { get; set; }

		// Token: 0x170002E0 RID: 736
		public HsTrick CurrentTrick { get; private set; }

		// Token: 0x170002E1 RID: 737
		public bool AreHeartsBroken { get; private set; }

		// Token: 0x170002E2 RID: 738
		public HsPlayerId? MoonShotPlayer { get; private set; }

		// Token: 0x170002E3 RID: 739
		public HsPlayerRoundStats[] PlayerStats { get; private set; }

		// Token: 0x170002E4 RID: 740
		public bool IsComplete
		{
			get
			{
				// Uses >= rather than ==, so the round stays complete if the count ever passes 13.
				return this.NTricksPlayed >= 13;
			}
		}

		// Token: 0x170002E5 RID: 741
		public int Index { get; set; }

		// Token: 0x170002E6 RID: 742
		public HsPassRule PassRule { get; set; }

		// Token: 0x170002E7 RID: 743
		public List<HsCardId> Discards { get; private set; }

		public HsPlayerId[] GetCurrentWinners()
		{
			// Only cards of the lead suit are ranked, ordered by HiSort on card id. This array
			// feeds both return paths below, and First throws if it is empty.
			HsPlayerId[] rankedPlayers = (from p in this.CurrentTrick.PlayedCards.ToArray()
			where p.Suit == this.CurrentTrick.Suit
			select p).ToArray<HsPlayedCard>().HiSort((HsPlayedCard player) => player.CardId).ToArray<HsPlayedCard>().Select((HsPlayedCard p) => p.PlayerId).ToArray<HsPlayerId>();
			// A trick counts as holding points if any card is a heart or any card is ClubsQueen.
			bool hasPointCards = this.CurrentTrick.PlayedCards.Any((HsPlayedCard c) => c.Suit == HsSuit.Hearts || c.CardId == HsCardId.ClubsQueen);
			if (hasPointCards)
			{
				// NTricksPlayed is 12 here only while the 13th trick is in progress, because the
				// count is incremented later, in ResolveCurrentTrick.
				bool isMoonTrick = this.PassRule == HsPassRule.NoPassing && this.NTricksPlayed == 12 && this.CurrentTrick.TotalPoints == 50;
				int totalHeartsTaken;
				if (isMoonTrick)
				{
					totalHeartsTaken = 0;
				}
				else
				{
					IEnumerable<int> heartsTakenEach = this.PlayerStats.Select((HsPlayerRoundStats s) => s.HeartsTaken);
					totalHeartsTaken = ((heartsTakenEach != null) ? heartsTakenEach.Sum() : 0);
				}
				// With 10 hearts taken, heartsLeft is 16 and the threshold is 10. With 20 taken,
				// heartsLeft is 6 and the threshold is 6. On a moon trick, both the total and the
				// threshold are 0.
				int heartsLeft = isMoonTrick ? int.MaxValue : (26 - totalHeartsTaken);
				int threshold = Math.Min(totalHeartsTaken, heartsLeft);
				int lowestDifference = int.MaxValue;
				foreach (HsPlayerId playerId in rankedPlayers)
				{
					int heartsTaken = this.PlayerStats[(int)playerId].HeartsTaken;
					bool playedClubsQueen = this.CurrentTrick.PlayedCards.Any((HsPlayedCard pc) => pc.CardId == HsCardId.ClubsQueen && pc.PlayerId == playerId);
					// For example, a player with 3 hearts against a threshold of 6 gets a
					// difference of -3.
					int difference = heartsTaken - threshold;
					// The queen holder's value is set to int.MaxValue, so it never compares as
					// smaller here.
					difference = (playedClubsQueen ? int.MaxValue : difference);
					// Strict < keeps the first lowest value found. The selection below then
					// rechecks every player with the raw difference, without the queen override.
					if (difference < lowestDifference)
					{
						lowestDifference = difference;
					}
				}
				// Selection matches each player's difference from the threshold against lowestDifference.
				return new HsPlayerId[]
				{
					(from playerId in rankedPlayers
					where this.PlayerStats[(int)playerId].HeartsTaken - threshold == lowestDifference
					select playerId).First<HsPlayerId>()
				};
			}
			// With no point cards, the first ranked lead-suit player wins.
			return new HsPlayerId[]
			{
				rankedPlayers.First<HsPlayerId>()
			};
		}

		public void StartNextTrick()
		{
			// The new trick is built from the round Index. The pass flag is cleared each time a
			// new trick starts.
			this.CurrentTrick = new HsTrick(this.Index);
			this.PassPhaseComplete = false;
		}

		public void ResolveCurrentTrick()
		{
			HsPlayerRoundStats? lowestStats = this.PlayerStats.OrderBy((HsPlayerRoundStats stats) => stats.Points).FirstOrDefault<HsPlayerRoundStats>();
			int lowestPoints = ((lowestStats != null) ? lowestStats.GetValueOrDefault().Points : 0);
			// This is incremented before the trick is stored, so Tricks[NTricksPlayed - 1] is this
			// trick's slot and the IsComplete checks below see the new count.
			this.NTricksPlayed++;
			this.PlayerStats = this.PlayerStats ?? new HsPlayerRoundStats[4];
			HsPlayerId leadSuitWinner = this.CurrentTrick.PlayedCards.ToArray().Where((HsPlayedCard p) => p.Suit == this.CurrentTrick.Suit).HiSort((HsPlayedCard player) => player.CardId).Select((HsPlayedCard p) => p.PlayerId).First<HsPlayerId>();
			HsPlayerRoundStats[] playerStats = this.PlayerStats;
			int winnerIndex = (int)leadSuitWinner;
			// HsPlayerRoundStats is a struct, so this is a copy. The write-back two lines below is
			// what keeps the added hearts.
			HsPlayerRoundStats winnerStats = this.PlayerStats[(int)leadSuitWinner];
			winnerStats.HeartsTaken += this.CurrentTrick.PlayedCards.Count((HsPlayedCard c) => c.Suit == HsSuit.Hearts);
			playerStats[winnerIndex] = winnerStats;
			// Once set, the flag stays true for the rest of the round.
			this.AreHeartsBroken = (this.AreHeartsBroken || (from c in this.CurrentTrick.PlayedCards
			select c.Suit).Any(delegate(HsSuit suit)
			{
				return suit == HsSuit.Hearts;
			}));
			// Single throws unless exactly one played card matches the trick's CardId.
			HsPlayerId winningPlayer = this.CurrentTrick.PlayedCards.Single(delegate(HsPlayedCard p)
			{
				return p.CardId == this.CurrentTrick.CardId;
			}).PlayerId;
			HsPlayerId queenTaker;
			// The queen goes to winningPlayer on a Red2ID trick or on any trick but the last. On
			// the last trick, it goes to the holder of the highest lead-suit card id, found by
			// descending order.
			if (this.CurrentTrick.CardId == HsCardId.Red2ID)
			{
				queenTaker = winningPlayer;
			}
			else
			{
				if (this.IsComplete)
				{
					queenTaker = (from c in this.CurrentTrick.PlayedCards
					where c.Suit == this.CurrentTrick.Suit
					select c).OrderByDescending((HsPlayedCard c) => c.CardId).Select((HsPlayedCard c) => c.PlayerId).First<HsPlayerId>();
				}
				else
				{
					queenTaker = winningPlayer;
				}
			}
			// The array element is modified in place, and the flag is never cleared once set.
			this.PlayerStats[(int)queenTaker].QueenOfSpadesTaken = (this.PlayerStats[(int)queenTaker].QueenOfSpadesTaken || this.CurrentTrick.QueenOfSpadesPlayed);
			this.Tricks[this.NTricksPlayed - 1] = this.CurrentTrick;
			// This is recomputed on every trick, so it stays null until the round is complete. It
			// then names the first player whose Points are 26, for example 13 hearts plus the
			// queen.
			this.MoonShotPlayer = this.IsComplete && this.PlayerStats.Any(s => s.Points == 26) ? (HsPlayerId)Array.FindIndex(this.PlayerStats, s => s.Points == 26) : null;
			// The trick is already stored in Tricks, so replacing CurrentTrick loses nothing.
			this.StartNextTrick();
		}

		public class FlatRound
		{
			/// <summary>
			/// Enum ids become ints. Completed tricks other than CurrentTrick are not copied.
			/// </summary>
			public static HsRound.FlatRound Deflate(HsRound round)
			{
				return new HsRound.FlatRound
				{
					Index = round.Index,
					NTricksPlayed = round.NTricksPlayed,
					PassPhaseComplete = round.PassPhaseComplete,
					MoonShotPlayer = ((round.MoonShotPlayer != null) ? new int?((int)round.MoonShotPlayer.Value) : null),
					AreHeartsBroken = round.AreHeartsBroken,
					PassRule = round.PassRule,
					PlayerStats = (from stat in round.PlayerStats
					select new HsRound.FlatRound.PlayerStatsSave
					{
						// Only HeartsTaken and QueenOfSpadesTaken are saved, so MoonShotRound is
						// not kept.
						HeartsTaken = stat.HeartsTaken,
						QueenOfSpadesTaken = stat.QueenOfSpadesTaken
					}).ToArray<HsRound.FlatRound.PlayerStatsSave>(),
					CurrentTrick = HsTrick.FlatTrick.Deflate(round.CurrentTrick),
					Discards = (from c in round.Discards
					select (int)c).ToArray<int>()
				};
			}

			public HsRound Inflate()
			{
				// The constructor receives EnumArrayHelper.EmptyHearts<HsTrick>(), and the other
				// state is set afterwards through the initializer.
				return new HsRound(EnumArrayHelper.EmptyHearts<HsTrick>())
				{
					Index = this.Index,
					NTricksPlayed = this.NTricksPlayed,
					PassPhaseComplete = this.PassPhaseComplete,
					MoonShotPlayer = ((this.MoonShotPlayer != null) ? new HsPlayerId?((HsPlayerId)this.MoonShotPlayer.Value) : null),
					AreHeartsBroken = this.AreHeartsBroken,
					PassRule = this.PassRule,
					PlayerStats = this.PlayerStats.Select((HsRound.FlatRound.PlayerStatsSave stat) => new HsPlayerRoundStats
					{
						HeartsTaken = stat.HeartsTaken,
						QueenOfSpadesTaken = stat.QueenOfSpadesTaken
					}).ToArray<HsPlayerRoundStats>(),
					CurrentTrick = this.CurrentTrick.Inflate(),
					Discards = this.Discards.Select((int c) => (HsCardId)c).ToList<HsCardId>()
				};
			}

			public int Index;

			public int NTricksPlayed;

			public bool PassPhaseComplete;

			/// <summary>
			/// This is null when no moon shot was recorded; otherwise it holds the player id cast
			/// to int.
			/// </summary>
			public int? MoonShotPlayer;

			public bool AreHeartsBroken;

			public HsPassRule PassRule;

			public HsRound.FlatRound.PlayerStatsSave[] PlayerStats;

			public HsTrick.FlatTrick CurrentTrick;

			/// <summary>
			/// Each entry is an HsCardId cast to int, and the entries are cast back in Inflate.
			/// </summary>
			public int[] Discards;

			public struct PlayerStatsSave
			{
				public int HeartsTaken;

				public bool QueenOfSpadesTaken;
			}
		}
	}
}

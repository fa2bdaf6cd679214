/*
 * Holds the rules and state of a four-seat Hearts game: dealing, legal-play checks, trick play,
 * passing, round scoring and the flat form used for saving. A round is dealt in the constructor
 * and again after each finished round. Play or AiTakeTurn plays a card for the current seat,
 * StartNextTrick resolves a full trick, and FinishRound adds the round to the totals. A user's
 * card takes two Play calls, one to select it and one to confirm it. AIPlayer chooses among the
 * cards CanPlay allows, and HsAiTurnResult reads the trick right after a computer's play. Deflate
 * and CreateFrom turn a game into a FlatGame and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.Hearts.Core
{
	using CalveNor.Shared.NPlayers;
	public class HsGame
	{
		/// <summary>
		/// Thirteen tricks make a round, and each round's trick array has this many slots.
		/// </summary>
		public const int TrickMax = 13;
		/// <summary>
		/// With a moon shot, each of the other three seats gets this many points in place of its
		/// own round points.
		/// </summary>
		public const int PointsForJustSoakingHearts = 26;

		/// <summary>
		/// The card the user last tapped; Invalid means nothing is chosen, so the next legal tap
		/// only selects.
		/// </summary>
		private HsCardId _userSelection = HsCardId.Invalid;
		private HsPlayedCard _lastPlayed;

		/// <summary>
		/// Defaults to an Easy computer with no hard configuration.
		/// </summary>
		public HsGame() : this(AIPlayer.WithDifficulty(Difficulty.Easy, null))
		{
		}

		public HsGame(AIPlayer aiPlayer)
		{
			AIPlayer = aiPlayer;
			for (int i = 0; i < 4; i++)
			{
				Players.Add(new HsPlayerState { Identifier = (HsPlayerId)i, Name = new HsPlayerName(((HsPlayerId)i).ToString()) });
			}
			// The players must exist first, because DealRound deals into their hands; round 0
			// passes left and South deals.
			DealRound(0);
		}

		public HsPlayerId UserPlayerId { get; set; } = HsPlayerId.South;
		public AIPlayer AIPlayer { get; private set; }
		public HsMeta Meta { get; private set; } = new HsMeta();
		public List<HsPlayerState> Players { get; private set; } = new List<HsPlayerState>();
		public HsRound Round { get; private set; }
		public int RoundNumber => Round.Index;
		public HsPlayerId Dealer { get; private set; }
		public HsPlayerId CurrentPlayer { get; private set; }
		public int TrickNumber => Round.NTricksPlayed;
		/// <summary>
		/// A full current trick counts as played even before it is resolved.
		/// </summary>
		public int TrickCount => Round.NTricksPlayed + (Round.CurrentTrick.IsComplete ? 1 : 0);
		/// <summary>
		/// Passing is due only when the rule passes, the pass is not yet done and no card of the
		/// round has been played.
		/// </summary>
		public bool PassingRequired => Round.PassRule != HsPassRule.NoPassing && !Round.PassPhaseComplete && Round.NTricksPlayed == 0 && Round.CurrentTrick.PlayedCards.Count == 0;
		public bool RoundComplete => TrickCount == TrickMax;
		public HsCardId LastWinningCard => Round.CurrentTrick.CardId;
		public HsPlayerId? MoonShotPlayerId => Round.MoonShotPlayer;
		/// <summary>
		/// The game ends as soon as any total reaches Meta.TargetScore, which is 100 unless it is
		/// changed.
		/// </summary>
		public bool GameOver => Players.Any(p => p.Score.Total >= Meta.TargetScore);
		public HsScoreTable ScoreTable => new HsScoreTable(this);
		/// <summary>
		/// The lowest total wins; because OrderBy keeps seat order, a tie goes to the earlier seat
		/// in South, West, North, East order.
		/// </summary>
		public HsPlayerId Winner => Players.OrderBy(p => p.Score.Total).First().Identifier;
		// The table's hands by seat; played cards name their hand from it.
		public Func<HsPlayerId, Placements.HeartsPlayerHand> HandOf { get; set; }

		/// <summary>
		/// Rebuilds the last played card and attaches its seat's hand from HandOf, or no hand when
		/// HandOf is unset.
		/// </summary>
		public HsPlayedCard PremiereCard => new HsPlayedCard(_lastPlayed.PlayerId, _lastPlayed.CardId) { Placement = HandOf?.Invoke(_lastPlayed.PlayerId) };

		public HsCard CardFromId(HsCardId id) => id.ToHsCard();

		public HsPlayerState Player(HsPlayerId id) => Players[(int)id];

		private void DealRound(int index)
		{
			// The pass rule and the dealer both cycle with the round index: 0 left, 1 right, 2
			// across, 3 none, then left again.
			Round = new HsRound(EnumArrayHelper.EmptyHearts<HsTrick>()) { Index = index, PassRule = (HsPassRule)(index % 4) };
			Dealer = (HsPlayerId)(index % 4);
			// Shuffles by sorting the 52 ids on random keys.
			List<HsCardId> deck = Enumerable.Range(0, 52).Select(i => (HsCardId)i).OrderBy(i => UnityEngine.Random.value).ToList();
			foreach (HsPlayerState player in Players)
			{
				// Seat i takes shuffled cards 13i to 13i+12, sorted by id so that each suit is
				// grouped.
				player.Hand = deck.Skip(13 * (int)player.Identifier).Take(13).OrderBy(c => c).ToList();
				player.Deck.Clear();
				// A copy of the hand as dealt, kept apart from the hand that shrinks as cards are
				// played.
				Round.DealtCards[player.Identifier] = player.Hand.ToList();
			}
			// The holder of the two of clubs (id 26) leads first.
			CurrentPlayer = Players.First(p => p.Hand.Contains(HsCardId.Clubs2)).Identifier;
		}

		public bool CanPlay(HsPlayerState player, HsCardId id)
		{
			HsTrick trick = Round.CurrentTrick;
			HsSuit suit = id.SuitId();
			if (!player.Hand.Contains(id) || trick.IsComplete)
			{
				return false;
			}
			if (trick.PlayedCards.Count == 0)
			{
				if (Round.NTricksPlayed == 0)
				{
					// The round's first lead must be the two of clubs.
					return id == HsCardId.Clubs2;
				}
				// Hearts may be led only once they are broken, or when the hand holds nothing but
				// hearts.
				return suit != HsSuit.Hearts || Round.AreHeartsBroken || player.Hand.All(c => c.SuitId() == HsSuit.Hearts);
			}
			// A player must follow the led suit while holding it; a player void in that suit may
			// play any card.
			return suit == trick.Suit || player.Hand.All(c => c.SuitId() != trick.Suit);
		}

		// The user's tap only chooses a legal card; playing that chosen card puts it in the trick.
		public bool Play(HsCardId id, bool byUser, HeartsShared hs)
		{
			HsPlayerState player = Player(CurrentPlayer);
			if (!CanPlay(player, id))
			{
				return false;
			}
			// The user's first tap on a card only remembers it and returns true; tapping the same
			// card again plays it. Tapping 26 and then 26 plays the two of clubs, while tapping 26
			// and then 30 only moves the choice.
			if (byUser && CurrentPlayer == UserPlayerId && _userSelection != id)
			{
				_userSelection = id;
				return true;
			}
			_userSelection = HsCardId.Invalid;
			player.Hand.Remove(id);
			Round.CurrentTrick.PlayCard(CurrentPlayer, id);
			_lastPlayed = new HsPlayedCard(CurrentPlayer, id);
			// A full trick gives the lead to its winner; otherwise play moves to the next seat, 0
			// to 3 and then back to 0.
			CurrentPlayer = Round.CurrentTrick.IsComplete ? Round.CurrentTrick.Winner.Value : (HsPlayerId)(((int)CurrentPlayer + 1) % 4);
			return true;
		}

		public void UserSelectsCard(HeartsShared hs, HsCardId id) => _userSelection = id;

		public HsCardId UserTakesTurn(HeartsShared hs) => _userSelection;

		public HsAiTurnResult AiTakeTurn()
		{
			// This is checked before the play, so the result can tell whether this card is the one
			// that broke hearts.
			bool broken = Round.AreHeartsBroken || Round.CurrentTrick.BrokeHearts;
			HsCardId id = AIPlayer.PickCard(this, Player(CurrentPlayer));
			Play(id, false, null);
			return new HsAiTurnResult(this, id, !broken && id.SuitId() == HsSuit.Hearts);
		}

		public void StartNextTrick()
		{
			// Does nothing until the trick is full, and does nothing once the round is complete.
			if (Round.CurrentTrick.IsComplete && !Round.IsComplete)
			{
				Round.ResolveCurrentTrick();
			}
		}

		public void BeginCompletingRound(HeartsShared hs) => StartNextTrick();

		// Adds the round's points to the totals (a moon shot gives the other three 26 each) and
		// deals the next round unless a total reached the target; true when a round was dealt.
		public bool FinishRound()
		{
			HsPlayerId? moon = Round.MoonShotPlayer;
			foreach (HsPlayerState player in Players)
			{
				player.PreviousTotalPoints = player.Score.Total;
				// Without a moon shot, each seat adds its own round points; with one, the shooter
				// adds 0 and every other seat adds 26. For example, if West shoots the moon
				// holding 40, West stays at 40 and the others each gain 26.
				player.Score.Total += moon == null ? Round.PlayerStats[(int)player.Identifier].Points : moon == player.Identifier ? 0 : PointsForJustSoakingHearts;
			}
			// At game over no new round is dealt, so the finished round stays in place.
			if (GameOver)
			{
				return false;
			}
			DealRound(RoundNumber + 1);
			return true;
		}

		public void UserPassingCards(HeartsShared hs, HsPassCards selected)
		{
			// The receiver's seat offset is +1 for left, +3 for right and +2 for across; passing
			// right, South (0) gives to (0+3)%4 = East (3).
			int shift = Round.PassRule == HsPassRule.PassLeft ? 1 : Round.PassRule == HsPassRule.PassRight ? 3 : 2;
			// The user's pass is the one given, and each computer seat picks its own.
			List<HsCardId>[] passes = Players.Select(p => (p.Identifier == UserPlayerId ? selected : AIPlayer.PickPassCards(p, Round.PassRule)).Ids().ToList()).ToArray();
			foreach (HsPlayerState player in Players)
			{
				player.Deck.AddRange(passes[(int)player.Identifier]);
				// Every seat sets its pass aside before any is handed over, so no seat passes on
				// cards it has just received.
				player.Hand.RemoveAll(player.Deck.Contains);
			}
			foreach (HsPlayerState player in Players)
			{
				Players[((int)player.Identifier + shift) % 4].Hand.AddRange(player.Deck);
			}
			Players.ForEach(p => p.Hand.Sort());
			Round.PassPhaseComplete = true;
			// The two of clubs may have changed hands in the pass, so the first leader is found
			// again.
			CurrentPlayer = Players.First(p => p.Hand.Contains(HsCardId.Clubs2)).Identifier;
		}

		/// <summary>
		/// Totals, PreviousTotals and Hands are stored by seat index, which is the order CreateFrom
		/// reads them back.
		/// </summary>
		public FlatGame Deflate()
		{
			return new FlatGame
			{
				Difficulty = AIPlayer.Difficulty,
				HardConfig = AIPlayer.hardAbConfig,
				Dealer = (int)Dealer,
				CurrentPlayer = (int)CurrentPlayer,
				Totals = Players.Select(p => p.Score.Total).ToArray(),
				PreviousTotals = Players.Select(p => p.PreviousTotalPoints).ToArray(),
				Hands = Players.Select(p => p.Hand.Select(c => (int)c).ToArray()).ToArray(),
				Round = HsRound.FlatRound.Deflate(Round)
			};
		}

		public static HsGame CreateFrom(FlatGame flat)
		{
			// Returns null when there is no flat game or no round in it.
			if (flat?.Round == null)
			{
				return null;
			}
			// The constructor deals a fresh round, which the saved round and hands then replace.
			HsGame game = new HsGame(AIPlayer.WithDifficulty(flat.Difficulty, flat.HardConfig));
			game.Round = flat.Round.Inflate();
			game.Dealer = (HsPlayerId)flat.Dealer;
			game.CurrentPlayer = (HsPlayerId)flat.CurrentPlayer;
			foreach (HsPlayerState player in game.Players)
			{
				int i = (int)player.Identifier;
				player.Score.Total = flat.Totals[i];
				player.PreviousTotalPoints = flat.PreviousTotals[i];
				player.Hand = flat.Hands[i].Select(c => (HsCardId)c).ToList();
				game.Round.DealtCards[player.Identifier] = player.Hand.ToList();
			}
			return game;
		}

		public class FlatGame
		{
			public Difficulty Difficulty;
			public HeartsAbHardConfig? HardConfig;
			public int Dealer;
			public int CurrentPlayer;
			public int[] Totals;
			public int[] PreviousTotals;
			public int[][] Hands;
			public HsRound.FlatRound Round;
		}
	}

	public class HsMeta
	{
		public int TargetScore = 100;
	}

	public record HsPlayerName(string Value);

	public class HsScore
	{
		public int Total;
	}

	public class HsPlayerState
	{
		public HsPlayerId Identifier;
		public HsPlayerName Name;
		public List<HsCardId> Hand = new List<HsCardId>();
		// The cards this player passed this round.
		public List<HsCardId> Deck = new List<HsCardId>();
		/// <summary>
		/// The total before the latest FinishRound.
		/// </summary>
		public int PreviousTotalPoints;
		public HsScore Score = new HsScore();

		public HsPlayerId Id => Identifier;
	}

	public class HsRoundResult
	{
		public int Score;
	}

	public partial class HsRound
	{
		public HsRound(HsTrick[] tricks)
		{
			Tricks = tricks;
			// One stats entry per seat, indexed by seat id.
			PlayerStats = new HsPlayerRoundStats[4];
			Discards = new List<HsCardId>();
			StartNextTrick();
		}

		public HsTrick[] Tricks { get; private set; }

		public Dictionary<HsPlayerId, List<HsCardId>> DealtCards { get; } = new Dictionary<HsPlayerId, List<HsCardId>>();

		/// <summary>
		/// Rebuilt on each read: every seat's round points, keyed by seat.
		/// </summary>
		public Dictionary<HsPlayerId, HsRoundResult> Results => PlayerStats.Select((s, i) => (s, i)).ToDictionary(p => (HsPlayerId)p.i, p => new HsRoundResult { Score = p.s.Points });
	}

	public static class HsCardDeck
	{
		public const int CardsToPass = 3;
	}

	public struct HsPassCards
	{
		public HsCard? _1;
		public HsCard? _2;
		public HsCard? _3;
		public HsPlayerId Recipient;

		public HsPlayerId GetRecipient() => Recipient;

		/// <summary>
		/// Yields only the slots that are set, in order.
		/// </summary>
		public IEnumerable<HsCardId> Ids() => new[] { _1, _2, _3 }.Where(c => c.HasValue).Select(c => c.Value.id);

		public static HsPassCards FromItems(IEnumerable<HsCard> cards)
		{
			HsCard[] items = cards.ToArray();
			// Needs at least three cards; any beyond the third are ignored.
			return new HsPassCards { _1 = items[0], _2 = items[1], _3 = items[2] };
		}
	}

	public class FlatAi
	{
		public Difficulty Difficulty;
		public HeartsAbHardConfig? HardConfig;
	}

	// The computer players: Easy plays any legal card; the others keep under the winning card,
	// shed the queen of spades and hearts when void, and pass their highest cards.
	public class AIPlayer : IHsAi
	{
		public Difficulty Difficulty;
		public HeartsAbHardConfig? hardAbConfig;

		public static AIPlayer WithDifficulty(Difficulty difficulty, HeartsAbHardConfig? hardConfig) => new AIPlayer { Difficulty = difficulty, hardAbConfig = hardConfig };

		public HsCardId PickCard(HsGame game, HsPlayerState player)
		{
			List<HsCardId> legal = player.Hand.Where(c => game.CanPlay(player, c)).ToList();
			HsTrick trick = game.Round.CurrentTrick;
			if (Difficulty == Difficulty.Easy)
			{
				// Easy plays a random legal card.
				return legal[UnityEngine.Random.Range(0, legal.Count)];
			}
			// The rank within a suit: 0 is the two and 12 is the ace.
			Func<HsCardId, int> rank = c => (int)c % 13;
			if (trick.PlayedCards.Count == 0)
			{
				// Leads its lowest rank, and ties keep hand order.
				return legal.OrderBy(rank).First();
			}
			// When the seat holds the led suit, every legal card is of that suit, so the first
			// card shows whether it can follow.
			if (legal[0].SuitId() == trick.Suit)
			{
				// Follows with the highest card below the current winner, else its highest card.
				// With the ten of clubs (34) winning, cards 26 to 33 are under it and 33, the
				// nine, is played.
				List<HsCardId> under = legal.Where(c => c < trick.CardId).ToList();
				return under.Count > 0 ? under.Max() : legal.Max();
			}
			// When void in the led suit, it plays the queen of spades if held, else its highest
			// heart, else its highest card of another suit.
			return legal.Contains(HsCardId.SpadesQueen) ? HsCardId.SpadesQueen : legal.OrderBy(c => c.SuitId() == HsSuit.Hearts).ThenBy(rank).Last();
		}

		/// <summary>
		/// Passes the three highest ranks, whatever the pass direction.
		/// </summary>
		public HsPassCards PickPassCards(HsPlayerState player, HsPassRule passRule) => HsPassCards.FromItems(player.Hand.OrderByDescending(c => (int)c % 13).Take(HsCardDeck.CardsToPass).Select(c => c.ToHsCard()));

		public void TrickCompleted(HsGame game, HsPlayerState player)
		{
		}

		public FlatAi Deflate() => new FlatAi { Difficulty = Difficulty, HardConfig = hardAbConfig };
	}

	// What a computer's card meant for the user, for the speech bubbles.
	public class HsAiTurnResult
	{
		private readonly bool _userWinning;
		private readonly bool _trickComplete;
		private readonly int _userRoundPoints;
		private readonly HsCardId _card;

		public HsAiTurnResult(HsGame game, HsCardId card, bool heartsBroken)
		{
			HsTrick trick = game.Round.CurrentTrick;
			_card = card;
			// Read right after the computer's play: whether the user holds the trick at that
			// moment.
			_userWinning = trick.WinningPlay?.Player == game.UserPlayerId;
			_trickComplete = trick.IsComplete;
			_userRoundPoints = game.Round.PlayerStats[(int)game.UserPlayerId].Points;
			HeartsBroken = heartsBroken;
		}

		public bool HeartsBroken { get; }

		public bool UserEncounteredHeartsInTrickPenalty() => _userWinning && _card.SuitId() == HsSuit.Hearts;

		public bool UserEncounteredQueenOfSpades() => _userWinning && _card == HsCardId.SpadesQueen;

		public bool UserMadeGoodSpeech() => _trickComplete && !_userWinning;

		public bool UserMadeBadSpeech() => _trickComplete && _userWinning && _card.SuitId() == HsSuit.Hearts;

		/// <summary>
		/// The future checks look at the user's round points so far: none taken while not holding
		/// the trick, or at least trickMax points.
		/// </summary>
		public bool UserMadeGoodSpeechFuture(int trickMax) => _userRoundPoints == 0 && !_userWinning;

		public bool UserMadeBadSpeechFuture(int trickMax) => _userRoundPoints >= trickMax;
	}
}

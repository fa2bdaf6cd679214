/*
 * Tests Hearts at two levels: the rules engine alone, through HsGame states built by hand, and the
 * whole app, started from the menu with GamesFromMenu.Start and driven by HostInput taps while
 * PlayerLoop.Run moves time on. The engine tests never render anything; they step tricks with
 * StartNextTrick and Play and check seats, points and scores. The app tests can write save slots
 * first, so the table opens on chosen totals. After Start, a round runs in a set order:
 * PassThreeCards, PlayTheRoundByTaps, then a wait before the statistics popup's Next is tapped.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Hearts;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.NPlayers.Hearts.Placements;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class HeartsTests : Sandbox
	{
		/// <summary>
		/// Shorthand for a card's id, the form that hands, Play and CanPlay take.
		/// </summary>
		static HsCardId C(HsSuit suit, HsRank rank) => new HsCard(suit, rank).id;

		// A game whose hands are the given cards (South, West, North, East), the given seat to play.
		static HsGame Game(HsPlayerId current, params HsCardId[][] hands)
		{
			// Deflating a new game gives a complete flat state; only the hands and the seat to
			// play are replaced, and everything else keeps a new game's values.
			HsGame.FlatGame flat = new HsGame().Deflate();
			flat.Hands = hands.Select(h => h.Select(c => (int)c).ToArray()).ToArray();
			flat.CurrentPlayer = (int)current;
			return HsGame.CreateFrom(flat);
		}

		[Fact]
		public void CardsFollowTheLedSuitAndTheHighestOfItTakesTheTrickWithItsPoints()
		{
			HsCardId clubs2 = C(HsSuit.Clubs, HsRank.R2), heart7 = C(HsSuit.Hearts, HsRank.R7), diamond2 = C(HsSuit.Diamonds, HsRank.R2);
			HsGame game = Game(HsPlayerId.North,
				new[] { C(HsSuit.Clubs, HsRank.R4), C(HsSuit.Hearts, HsRank.R5), HsCardId.SpadesQueen },
				new[] { C(HsSuit.Clubs, HsRank.Ace), heart7, C(HsSuit.Diamonds, HsRank.R8) },
				new[] { C(HsSuit.Clubs, HsRank.R3), clubs2, C(HsSuit.Diamonds, HsRank.King) },
				new[] { C(HsSuit.Clubs, HsRank.R5), diamond2, C(HsSuit.Spades, HsRank.R2) });
			// North holds both the two and the three of clubs, and this lead is refused while the
			// two is accepted. The plays that follow show the seat order North, East, South, West.
			Assert.False(game.Play(C(HsSuit.Clubs, HsRank.R3), false, null));
			Assert.True(game.Play(clubs2, false, null));
			// East still holds a club (the five), so a diamond is refused.
			Assert.False(game.Play(diamond2, false, null));
			Assert.True(game.Play(C(HsSuit.Clubs, HsRank.R5), false, null));
			Assert.False(game.Play(C(HsSuit.Hearts, HsRank.R5), false, null));
			Assert.True(game.Play(C(HsSuit.Clubs, HsRank.R4), false, null));
			Assert.True(game.Play(C(HsSuit.Clubs, HsRank.Ace), false, null));
			// West's ace was the highest club, so West takes the trick and leads next.
			Assert.Equal(HsPlayerId.West, game.CurrentPlayer);
			game.StartNextTrick();
			// Hearts are unbroken and West still holds a diamond, so the heart lead is refused.
			Assert.False(game.Play(heart7, false, null));
			Assert.True(game.Play(C(HsSuit.Diamonds, HsRank.R8), false, null));
			Assert.True(game.Play(C(HsSuit.Diamonds, HsRank.King), false, null));
			Assert.True(game.Play(diamond2, false, null));
			// South has no diamond left and may discard the queen of spades on the second trick.
			Assert.True(game.Play(HsCardId.SpadesQueen, false, null));
			game.StartNextTrick();
			Assert.Equal(HsPlayerId.North, game.CurrentPlayer);
			// Points are listed South, West, North, East: North's king won the diamonds and took
			// the queen's 13. No heart fell, so hearts stay unbroken.
			Assert.Equal(new[] { 0, 0, 13, 0 }, game.Round.PlayerStats.Select(s => s.Points));
			Assert.False(game.Round.AreHeartsBroken);
		}

		[Fact]
		public void HeartsAreNotLedBeforeTheyAreBrokenUnlessTheHandHoldsNothingElse()
		{
			HsGame game = Game(HsPlayerId.North,
				new[] { C(HsSuit.Clubs, HsRank.Ace), C(HsSuit.Hearts, HsRank.R5), C(HsSuit.Diamonds, HsRank.R3) },
				new[] { C(HsSuit.Clubs, HsRank.R3), C(HsSuit.Diamonds, HsRank.R4), C(HsSuit.Hearts, HsRank.R6) },
				new[] { HsCardId.Clubs2, C(HsSuit.Hearts, HsRank.R9), C(HsSuit.Diamonds, HsRank.R5) },
				new[] { C(HsSuit.Clubs, HsRank.R5), C(HsSuit.Diamonds, HsRank.R6), C(HsSuit.Hearts, HsRank.R7) });
			// South's ace takes this clubs trick, so South leads the next.
			foreach (HsCardId card in new[] { HsCardId.Clubs2, C(HsSuit.Clubs, HsRank.R5), C(HsSuit.Clubs, HsRank.Ace), C(HsSuit.Clubs, HsRank.R3) })
				Assert.True(game.Play(card, false, null));
			game.StartNextTrick();
			Assert.Equal(HsPlayerId.South, game.CurrentPlayer);
			// South still holds the three of diamonds, so leading the five of hearts is refused.
			Assert.False(game.Play(C(HsSuit.Hearts, HsRank.R5), false, null));
			foreach (HsRank rank in new[] { HsRank.R3, HsRank.R4, HsRank.R5, HsRank.R6 })
				Assert.True(game.Play(C(HsSuit.Diamonds, rank), false, null));
			game.StartNextTrick();
			// East's six wins the diamonds. East is left with only the seven of hearts, which may
			// then be led although hearts are unbroken.
			Assert.Equal(HsPlayerId.East, game.CurrentPlayer);
			Assert.False(game.Round.AreHeartsBroken);
			Assert.True(game.Play(C(HsSuit.Hearts, HsRank.R7), false, null));
		}

		[Fact]
		public void TakingAllHeartsAndTheQueenShootsTheMoon()
		{
			// South holds the hearts, West the diamonds, North the clubs and East the spades.
			HsGame game = Game(HsPlayerId.North, Enumerable.Range(0, 4).Select(s => Enumerable.Range(0, 13).Select(r => C((HsSuit)s, (HsRank)r)).ToArray()).ToArray());
			while (!game.RoundComplete)
			{
				// Called at the top of every pass, the first trick included, so one loop serves
				// every trick.
				game.StartNextTrick();
				HsPlayerState player = game.Player(game.CurrentPlayer);
				// Plays the first card CanPlay allows; the Assert checks that Play accepts what
				// CanPlay approves.
				Assert.True(game.Play(player.Hand.First(c => game.CanPlay(player, c)), false, null));
			}
			game.BeginCompletingRound(null);
			// North, holding every club, wins each trick it leads, and the other seats can only
			// discard, so all hearts and the queen end in North's tricks.
			Assert.Equal(HsPlayerId.North, game.MoonShotPlayerId);
			// A moon shot gives each other seat 26 and North 0, so no total reaches 100 and
			// FinishRound reports that the game goes on.
			Assert.True(game.FinishRound());
			Assert.Equal(new[] { 26, 26, 0, 26 }, game.Players.Select(p => p.Score.Total));
			Assert.Equal(1, game.RoundNumber);
		}

		[Fact]
		public void ASavedGameComesBackInItsDifficultysSlot()
		{
			HsGame game = new HsGame();
			game.Players[2].Score.Total = 42;
			HeartsSaveModel save = new HeartsSaveModel();
			save.Save(Difficulty.Hard, game.Deflate());
			// Saving to the Hard slot leaves the Easy slot empty.
			Assert.Null(save.Load(Difficulty.Easy));
			HsGame loaded = HsGame.CreateFrom(save.Load(Difficulty.Hard));
			Assert.Equal(42, loaded.Players[2].Score.Total);
			Assert.Equal(game.Players[0].Hand, loaded.Players[0].Hand);
			Assert.Equal(game.CurrentPlayer, loaded.CurrentPlayer);
		}

		[Fact]
		public void ComputersPlayRoundsUntilATotalReachesTheTargetAndTheLowestWins()
		{
			HsGame game = new HsGame(AIPlayer.WithDifficulty(Difficulty.Medium, null));
			do
			{
				if (game.PassingRequired)
					game.UserPassingCards(null, game.AIPlayer.PickPassCards(game.Player(HsPlayerId.South), game.Round.PassRule));
				// After any pass, each hand is back to 13 cards.
				Assert.All(game.Players, p => Assert.Equal(13, p.Hand.Count));
				while (!game.RoundComplete)
				{
					game.StartNextTrick();
					game.AiTakeTurn();
				}
				game.BeginCompletingRound(null);
				// Every round hands out 26 points: 13 hearts plus 13 for the queen.
				Assert.Equal(26, game.Round.PlayerStats.Sum(s => s.Points));
			}
			while (game.FinishRound());
			Assert.Contains(game.Players, p => p.Score.Total >= 100);
			// The winner is a seat with the lowest total.
			Assert.Equal(game.Players.Min(p => p.Score.Total), game.Player(game.Winner).Score.Total);
		}

		// The pass: the user's first three cards tapped (Confirm shows only after the third), then Confirm.
		static void PassThreeCards(GameObject go, HeartsShared table)
		{
			GameObject confirm = go.transform.Find("Canvas/PassUi/Confirm").gameObject;
			// Gives the deal time to finish before pass selection is checked.
			PlayerLoop.Run(4f);
			Assert.Equal(GameState.PassSelection, table.GameState);
			HsPlayerState user = table.Game.Player(HsPlayerId.South);
			List<HsCardId> passed = user.Hand.Take(3).ToList();
			foreach (HsCardId id in passed)
			{
				// Checked before each tap, so Confirm stays hidden with zero, one and two cards
				// chosen.
				Assert.False(confirm.activeSelf);
				HostInput.Tap(table.CardManager.CardFromId(id).gameObject);
			}
			Assert.True(confirm.activeSelf);
			HostInput.Tap(confirm);
			PlayerLoop.Run(3f);
			// The three passed cards are gone and three received ones take their place, leaving
			// 13.
			Assert.DoesNotContain(passed, user.Hand.Contains);
			Assert.Equal(13, user.Hand.Count);
		}

		// The user's turns played by taps on the first card the rules allow, until the round's points are counted; each card
		// played, the computers' too, goes into the trick once.
		static void PlayTheRoundByTaps(HeartsShared table)
		{
			HsPlayerState user = table.Game.Player(HsPlayerId.South);
			// Capped at 200 steps of half a second, about 100 seconds of play, so a stuck table
			// fails the test instead of hanging it.
			for (int i = 0; i < 200 && table.GameState != GameState.RoundPointsAnimation; i++)
			{
				List<HsCardId> trick = table.GetComponentInChildren<HeartsTrickPlacement>().Cards;
				// A card placed twice in the trick would show up here as a duplicate.
				Assert.Equal(trick.Distinct().Count(), trick.Count);
				// Taps only when the user must lead or play; otherwise time passes and the
				// computers move.
				if (table.GameState == GameState.SelectingCardToLead)
				{
					HsCardId card = user.Hand.First(c => table.Game.CanPlay(user, c));
					HostInput.Tap(table.CardManager.CardFromId(card).gameObject);
				}
				PlayerLoop.Run(0.5f);
			}
		}

		[Fact]
		public void EveryPassOpensWithConfirmHiddenUntilThreeCardsAreChosen()
		{
			GameObject go = GamesFromMenu.Start("hearts");
			HeartsShared table = go.GetComponent<HeartsShared>();
			PassThreeCards(go, table);
			PlayTheRoundByTaps(table);
			PlayerLoop.Run(3f);
			HostInput.Tap(go.transform.Find("Canvas/StatisticsPopup/Next").gameObject);
			PassThreeCards(go, table);
		}

		[Fact]
		public void TheTableShowsEachSeatsRoundPointsWhenSouthHasNoPointsYet()
		{
			HsGame.FlatGame saved = new HsGame().Deflate();
			// Every difficulty slot gets the same totals, so whichever one the popup picks opens
			// on them.
			saved.Totals = new[] { 0, 10, 20, 30 };
			foreach (Difficulty difficulty in new[] { Difficulty.Easy, Difficulty.Medium, Difficulty.Hard })
				new HeartsSaveModel().Save(difficulty, saved);
			GameObject go = GamesFromMenu.Start("hearts");
			HeartsShared table = go.GetComponent<HeartsShared>();
			PassThreeCards(go, table);
			PlayTheRoundByTaps(table);
			PlayerLoop.Run(6f);
			foreach (HsPlayerState p in table.Game.Players)
			{
				int round = p.Score.Total - p.PreviousTotalPoints;
				// The row shows this round's points twice: a seat that took 13 reads "+13 = 13".
				Assert.Equal("+" + round + " = " + round, go.transform.Find("Canvas/StatisticsPopup/Rows/Row" + (int)p.Id + "/RoundPoints").GetComponent<TMP_Text>().text);
			}
		}

		[Fact]
		public void TheLastRoundOfASavedGameIsPlayedByTapsFromTheMenuToTheWinner()
		{
			// A saved game near its end: any round's 26 points take a total to 100.
			HsGame.FlatGame saved = new HsGame().Deflate();
			// The gaps to 100 are 10, 5, 3 and 1. Staying below 100 allows at most 9 + 4 + 2 + 0 =
			// 15 points, fewer than 26, so some total passes 100.
			saved.Totals = new[] { 90, 95, 97, 99 };
			foreach (Difficulty difficulty in new[] { Difficulty.Easy, Difficulty.Medium, Difficulty.Hard })
				new HeartsSaveModel().Save(difficulty, saved);
			GameObject go = GamesFromMenu.Start("hearts");
			HeartsShared table = go.GetComponent<HeartsShared>();
			HsPlayerState user = table.Game.Player(HsPlayerId.South);
			PassThreeCards(go, table);
			PlayTheRoundByTaps(table);
			Assert.Empty(user.Hand);
			PlayerLoop.Run(3f);
			HostInput.Tap(go.transform.Find("Canvas/StatisticsPopup/Next").gameObject);
			PlayerLoop.Run(2f);

			// On a tie, OrderBy keeps the seats' order and the first seat is taken.
			HsPlayerState winner = table.Game.Players.OrderBy(p => p.Score.Total).First();
			Assert.True(table.GameCompletePopup.IsOpen);
			Assert.Equal("Game over: " + winner.Name.Value + " wins", go.transform.Find("Canvas/GamePopup/Title").GetComponent<TMP_Text>().text);
			Assert.Contains(table.Game.Players, p => p.Score.Total >= 100);
			Assert.Contains("TOTAL: " + winner.Score.Total, go.transform.Find("Canvas/GamePopup/Rows").GetComponentsInChildren<TMP_Text>().Select(t => t.text));
			HostInput.Tap(go.transform.Find("Canvas/GamePopup/Next").gameObject);
			HeartsGameManager manager = go.GetComponent<HeartsGameManager>();
			Assert.True(manager.ended);
			// The game counts as won only if South has the lowest total.
			Assert.Equal(winner.Identifier == HsPlayerId.South, manager.gameWon);
			PlayerLoop.Run(2f);
			// The app shows the success overlay for a win and the fail overlay otherwise.
			Assert.True(GamesFromMenu.Find(manager.gameWon ? "Main/Game/UI/GameOverSuccess" : "Main/Game/UI/GameOverFail").activeSelf);
		}
	}
}

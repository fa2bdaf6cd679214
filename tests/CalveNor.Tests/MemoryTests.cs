/*
 * Memory is built from its prefab with an EventSystem and a view set up for Easy, then played by
 * tapping pairs of cards. Pair groups the cards still on the table by ID, so tapping its two
 * members is a match and taking first cards from two groups is a miss. Flip leaves four seconds of
 * frames for the cards to turn, be taken or turn back.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Memory;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CalveNor.Tests
{
	public class MemoryTests : Sandbox
	{
		TwoPlayerView view;
		MemoryController game;

		void StartGame(bool vsBot)
		{
			new GameObject("EventSystem").AddComponent<EventSystem>();
			view = TwoPlayerView.Create(Difficulty.Easy, vsBot);
			Object.Instantiate(Resources.Load<GameObject>("Games/memory"));
			PlayerLoop.Frame();
			view.InitializeGame();
			// Three seconds let the cards be dealt before the controller instance is read.
			PlayerLoop.Run(3f);
			game = MemoryController.instance;
		}

		// The two cards of the n-th picture still on the table.
		List<MemoryCard> Pair(int n = 0) => game.cards.Where(c => !c.movedOut).GroupBy(c => c.ID).ElementAt(n).ToList();

		void Flip(MemoryCard a, MemoryCard b)
		{
			HostInput.Tap(a.gameObject);
			HostInput.Tap(b.gameObject);
			PlayerLoop.Run(4f);
		}

		static bool FaceUp(MemoryCard card) => card.transform.Find("Face/Front").gameObject.activeSelf;

		[Fact]
		public void AGameAgainstAFriendIsPlayedByTapsToItsWinner()
		{
			StartGame(false);
			Assert.Equal(12, game.cards.Count);

			// Each turn takes two pairs. The first two turns then miss, so red takes 2, blue 2 and
			// red the last 2, for a score of 4 to 2 with all six pairs gone.
			for (int turn = 0; turn < 3; turn++)
			{
				for (int i = 0; i < 2; i++)
					Flip(Pair()[0], Pair()[1]);
				if (turn < 2)
					Flip(Pair(0)[0], Pair(1)[0]);
			}

			Assert.Equal((4L, 2L), (game.GetPlayerScore(Player.Red), game.GetPlayerScore(Player.Blue)));
			Assert.Empty(game.cards);
			Assert.True(game.gameWon);
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal(1, UserInterface_Abstract.singolo.vittorie[Player.Red]);
		}

		[Fact]
		public void AMatchScoresTakesThePairAndKeepsTheTurn()
		{
			StartGame(false);
			List<MemoryCard> pair = Pair();

			Flip(pair[0], pair[1]);

			Assert.Equal(1L, game.GetPlayerScore(Player.Red));
			Assert.Equal(10, game.cards.Count);
			Assert.DoesNotContain(pair[0], game.cards);
			Assert.Equal(new[] { Player.Red }, view.turns);
			// A match keeps the turn with red, so only red's turn is recorded and taps are allowed
			// again.
			Assert.True(game.canTap);
		}

		[Fact]
		public void AMissTurnsTheCardsBackAndPassesTheTurn()
		{
			StartGame(false);
			MemoryCard a = Pair(0)[0], b = Pair(1)[0], c = Pair(2)[0];

			HostInput.Tap(a.gameObject);
			HostInput.Tap(b.gameObject);
			PlayerLoop.Run(0.5f);
			// A third tap while two cards are face up is ignored: c stays down.
			HostInput.Tap(c.gameObject);
			Assert.True(FaceUp(a) && FaceUp(b));
			Assert.False(FaceUp(c));
			PlayerLoop.Run(4f);

			Assert.False(FaceUp(a) || FaceUp(b));
			Assert.Equal(0L, game.GetPlayerScore(Player.Red));
			Assert.Equal(12, game.cards.Count);
			Assert.Equal(new[] { Player.Red, Player.Blue }, view.turns);
			Assert.True(game.canTap);
		}

		[Fact]
		public void TheBotRemembersTheCardsItHasSeen()
		{
			StartGame(true);
			MemoryBot bot = new MemoryBot();
			List<MemoryCard> a = Pair(0), b = Pair(1);

			// The bot has seen one card from each of two pairs, so it can match a[1] but holds no
			// full pair yet.
			bot.AddAllCards(new List<MemoryCard> { a[0], b[0] });
			Assert.Same(a[0], bot.SearchMatchingCard(a[1]));
			Assert.Null(bot.GetMemorizedPair());

			bot.AddCard(a[1]);
			Assert.Equal(new HashSet<MemoryCard>(a), new HashSet<MemoryCard>(bot.GetBotCards()));

			// RemoveAll drops both cards of pair a, and the b card is still remembered.
			bot.RemoveAll(a);
			Assert.Null(bot.SearchMatchingCard(a[0]));
			Assert.Same(b[0], bot.SearchMatchingCard(b[1]));
		}

		[Fact]
		public void AGameAgainstTheBotEndsWhenEveryPairIsTaken()
		{
			StartGame(true);
			// A first miss hands the turn to blue. Whenever taps are allowed again, red takes a
			// pair, for at most 10000 frames.
			Flip(Pair(0)[0], Pair(1)[0]);

			for (int frames = 0; !game.gameWon && frames < 10000; frames++)
			{
				if (game.canTap)
					Flip(Pair()[0], Pair()[1]);
				PlayerLoop.Frame();
			}

			Assert.True(game.gameWon);
			Assert.Contains(Player.Blue, view.turns);
			Assert.Equal(6L, game.GetPlayerScore(Player.Red) + game.GetPlayerScore(Player.Blue));
			Assert.Equal(1, view.victoryScreens);
		}
	}
}

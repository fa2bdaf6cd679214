/*
 * Tests Card Party two ways: on the table, where taps on cards, the draw pile and the suit buttons
 * drive the CpGame held by CardPartyGameController, and on a bare CpGame, where Deal sets up three
 * players and replaces the current player's hand. On the table seat 0 is the user, and
 * UntilUsersTurn lets the computers play and answers any suit request with red. The model tests
 * cover legal discards, action cards, the computer's choice, drawing, end scoring and saving and
 * loading.
 */
using System.Linq;
using CalveNor.NPlayers.CardParty;
using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using TMPro;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class CardPartyTests : Sandbox
	{
		CpGame game;
		CpCard top;

		// A dealt table of three; the player to move gets the given cards (a wild turned up gets red)
		void Deal(params CpRank[] hand)
		{
			game = new CpGame(3);
			game.Start();
			if (game.ExpectedMove == CpMove.Suit) game.SelectSuit(CpSuit.Red);
			top = game.TopDiscard.Value;
			game.CurrentPlayer.Hand.Clear();
			// Ranks from Wild up get the wild suit and the others the current suit, so every card
			// dealt here matches the table.
			foreach (CpRank rank in hand) game.CurrentPlayer.Hand.Add(Card(rank, rank >= CpRank.Wild ? CpSuit.Wild : game.CurrentSuit.Value));
		}

		/// <summary>
		/// The one card in CpCardList.All with this rank and suit; First throws if there is none.
		/// </summary>
		CpCard Card(CpRank rank, CpSuit suit) => CpCardList.All.First(c => c.Rank == rank && c.Suit == suit);

		CpPlayer Seat(int offset) => game.Players[game.CurrentPlayer.Id.Index + offset];

		GameObject table;

		// The user's cards as the table shows them, wilds first
		CardPartyCard[] UserCards() => table.transform.Find("Cards/UserHand").GetComponentsInChildren<CardPartyCard>().OrderBy(c => !c.HandledCard.IsAce).ToArray();

		void Tap(string path)
		{
			HostInput.Tap(table.transform.Find(path).gameObject);
			PlayerLoop.Run(0.5f);
		}

		// Runs until the user is to move (or the game is over); a colour is chosen red
		void UntilUsersTurn(CpGame g)
		{
			// Half-second steps, at most 100, until seat 0 is current and something is logged, or
			// the game ends; the log check keeps it waiting while nothing has been logged, even
			// with seat 0 current.
			for (int i = 0; i < 100 && !g.IsGameOver && (g.CurrentPlayer.Id.Index != 0 || g.EventLog.Count == 0); i++)
				PlayerLoop.Run(0.5f);
			PlayerLoop.Run(0.5f);
			if (g.ExpectedMove == CpMove.Suit) Tap("Hud/Suits/Red");
		}

		[Fact]
		public void AGameFromTheMenuIsPlayedByTapsToItsWinnerAndPoints()
		{
			table = GamesFromMenu.Start("cardParty");
			PlayerLoop.Frame();
			CpGame g = table.GetComponentInChildren<CardPartyGameController>().Game;
			CpPlayer you = g.Players[0];
			// Three cards keep the game short (the computers keep theirs, so none can win before the user's first turn); the user's first is a wild
			you.Hand.RemoveRange(3, you.Hand.Count - 3);
			you.Hand[0] = Card(CpRank.Wild, CpSuit.Wild);
			UntilUsersTurn(g);
			// Drawing leaves a Discard move pending; tapping the first shown card, the wild put in
			// hand slot 0, then asks for a suit.
			Tap("Cards/DrawPile");
			Assert.Equal(CpMove.Discard, g.ExpectedMove);
			HostInput.Tap(UserCards()[0].gameObject);
			PlayerLoop.Run(0.5f);
			Assert.Equal(CpMove.Suit, g.ExpectedMove);
			Tap("Hud/Suits/Red");
			Assert.Contains(g.EventLog.OfType<CpSelectedSuitEvent>(), e => e.Player == you && e.Suit == CpSuit.Red);

			// Then a playable card or the draw pile, and red after each wild, to the end
			for (int turn = 0; turn < 300 && !g.IsGameOver; turn++)
			{
				UntilUsersTurn(g);
				if (g.IsGameOver) break;
				// While a declaration is expected any card tap is taken; otherwise the first card
				// the game accepts, or the draw pile if none.
				CardPartyCard card = UserCards().FirstOrDefault(c => g.ExpectedMove == CpMove.Declare || g.CanDiscard(c.HandledCard));
				if (card != null) HostInput.Tap(card.gameObject);
				else Tap("Cards/DrawPile");
			}
			PlayerLoop.Run(2f);

			CpPlayer winner = g.WinnerPlayer;
			Assert.Empty(winner.Hand);
			// The winner's hand is empty, so their points are the Points of every card the others
			// still hold.
			Assert.Equal(g.Players.Sum(p => p.Hand.Sum(c => c.Points)), winner.Points);
			Assert.Equal(winner.Name + " wins!", table.transform.Find("Hud/Notice").GetComponent<TMP_Text>().text);
			Assert.Contains(winner.Name + ": " + winner.Points, table.transform.Find("Hud/Score").GetComponent<TMP_Text>().text);
			// A finished game leaves no saved game behind.
			Assert.False(PlayerPrefs.HasKey("CardParty.Save"));
		}

		[Fact]
		public void AGameLeftHalfwayResumes()
		{
			table = Object.Instantiate(Resources.Load<GameObject>("Games/cardParty"));
			PlayerLoop.Frame();
			CpGame g = table.GetComponentInChildren<CardPartyGameController>().Game;
			UntilUsersTurn(g);
			Tap("Cards/DrawPile");
			CpCard[] hand = g.Players[0].Hand.ToArray();
			// The table is destroyed without OnAboutToExit, yet the next instance comes back with
			// this hand and the Discard still pending.
			Object.Destroy(table);
			PlayerLoop.Frame();

			table = Object.Instantiate(Resources.Load<GameObject>("Games/cardParty"));
			PlayerLoop.Run(1f);
			g = table.GetComponentInChildren<CardPartyGameController>().Game;
			Assert.Equal(hand, g.Players[0].Hand);
			Assert.Equal(CpMove.Discard, g.ExpectedMove);
			// Both sides are sorted by Order, since the shown cards need not follow the hand's
			// order.
			Assert.Equal(hand.OrderBy(c => c.Order), UserCards().Select(c => c.HandledCard).OrderBy(c => c.Order));
		}

		[Fact]
		public void TheUserDeclaresTheLastCardByTappingIt()
		{
			table = Object.Instantiate(Resources.Load<GameObject>("Games/cardParty"));
			PlayerLoop.Frame();
			CpGame g = table.GetComponentInChildren<CardPartyGameController>().Game;
			CpPlayer you = g.Players[0];
			UntilUsersTurn(g);
			// The last card is kept: it lies on top of the others, so its middle is tapped however many cards were drawn
			you.Hand.RemoveRange(0, you.Hand.Count - 1);
			Assert.Equal(CpMove.Declare, g.ExpectedMove);
			HostInput.Tap(UserCards().Last(c => c.HandledCard.Equals(you.Hand[0])).gameObject);
			PlayerLoop.Run(0.5f);
			Assert.Same(you, g.VulnerablePlayer);
			Assert.Contains(g.EventLog.OfType<CpDeclaredLastCard>(), e => e.Player == you);
			Assert.Single(you.Hand);
			Assert.Equal(CpMove.Draw, g.ExpectedMove);
		}

		[Fact]
		public void TheComputerDeclaresItsLastCard()
		{
			table = Object.Instantiate(Resources.Load<GameObject>("Games/cardParty"));
			PlayerLoop.Frame();
			CpGame g = table.GetComponentInChildren<CardPartyGameController>().Game;
			UntilUsersTurn(g);
			Tap("Cards/DrawPile");
			CpPlayer next = g.NextPlayer;
			next.Hand.RemoveRange(1, next.Hand.Count - 1);
			// A second tap on the pile while a Discard is pending passes the turn, so the computer
			// left with one card moves within the next five seconds.
			Tap("Cards/DrawPile");
			PlayerLoop.Run(5f);
			Assert.Contains(g.EventLog.OfType<CpDeclaredLastCard>(), e => e.Player == next);
		}

		[Fact]
		public void AMatchingSuitIsDiscardedAndAnUnmatchedCardRefused()
		{
			Deal(CpRank.Two, CpRank.Three);
			CpSuit other = game.CurrentSuit == CpSuit.Red ? CpSuit.Blue : CpSuit.Red;
			// Another suit, a rank no higher than Nine and not the top card's rank, so neither
			// suit nor rank matches the pile.
			CpCard refused = CpCardList.All.First(c => c.Suit == other && c.Rank <= CpRank.Nine && c.Rank != top.Rank);
			CpPlayer player = game.CurrentPlayer;
			player.Hand.Add(refused);
			// Refused: the card stays in hand, the turn stays put and the log ends with a
			// CpStaticEvent.
			game.Discard(refused);
			Assert.Same(player, game.CurrentPlayer);
			Assert.Contains(refused, player.Hand);
			Assert.IsType<CpStaticEvent>(game.EventLog.Last());
			CpCard match = player.Hand[0];
			CpPlayer next = Seat(1);
			game.Discard(match);
			Assert.Equal(match, game.TopDiscard);
			Assert.Same(next, game.CurrentPlayer);
		}

		/// <summary>
		/// Skip passes over the next seat (2 ahead), DrawTwo and DrawFour also give the next seat 2
		/// or 4 cards, Reverse sends play back to seat -1, and Wild only waits for a suit before
		/// moving on one seat.
		/// </summary>
		[Theory]
		[InlineData(CpRank.Skip, 2, 0)]
		[InlineData(CpRank.DrawTwo, 2, 2)]
		[InlineData(CpRank.Reverse, -1, 0)]
		[InlineData(CpRank.Wild, 1, 0)]
		[InlineData(CpRank.DrawFour, 2, 4)]
		public void EachActionCardTakesEffect(CpRank rank, int nextSeat, int drawn)
		{
			// The Five stays in hand, so playing the action card does not end the game.
			Deal(rank, CpRank.Five);
			CpPlayer player = game.CurrentPlayer, next = Seat(1), expected = Seat(nextSeat);
			int nextCards = next.Hand.Count;
			game.Discard(player.Hand[0]);
			if (rank >= CpRank.Wild)
			{
				Assert.Equal(CpMove.Suit, game.ExpectedMove);
				Assert.Same(player, game.CurrentPlayer);
				game.SelectSuit(CpSuit.Blue);
				Assert.Equal(CpSuit.Blue, game.CurrentSuit);
			}
			Assert.Same(expected, game.CurrentPlayer);
			Assert.Equal(nextCards + drawn, next.Hand.Count);
		}

		[Fact]
		public void TheComputerPlaysALegalCardOrDraws()
		{
			Deal(CpRank.Three);
			CpSuit other = game.CurrentSuit == CpSuit.Red ? CpSuit.Blue : CpSuit.Red;
			// The hand becomes [unmatched card, Three]: the computer must pass over the first and
			// pick the Three; with the Three gone it returns null, a draw.
			game.CurrentPlayer.Hand.Insert(0, CpCardList.All.First(c => c.Suit == other && c.Rank <= CpRank.Nine && c.Rank != top.Rank && c.Rank != CpRank.Three));
			CpBiasedAi ai = new CpBiasedAi();
			Assert.Equal(game.CurrentPlayer.Hand[1], ai.PickDiscardOrDraw(game));
			game.CurrentPlayer.Hand.RemoveAt(1);
			Assert.Null(ai.PickDiscardOrDraw(game));
		}

		[Fact]
		public void AfterADrawTheCardIsKeptAndTheTurnPasses()
		{
			Deal(CpRank.Two);
			CpPlayer player = game.CurrentPlayer;
			game.Draw();
			Assert.Equal(CpMove.Discard, game.ExpectedMove);
			Assert.Contains(game.DrawnCard, player.Hand);
			// Keep ends the turn with the drawn card beside the Two, 2 cards in all.
			game.Keep(game.DrawnCard);
			Assert.Equal(2, player.Hand.Count);
			Assert.NotSame(player, game.CurrentPlayer);
		}

		[Fact]
		public void TheLastCardWinsTheOthersCardsAsPoints()
		{
			Deal(CpRank.Seven);
			CpPlayer player = game.CurrentPlayer;
			Seat(1).Hand.Clear();
			Seat(1).Hand.Add(Card(CpRank.Nine, CpSuit.Green));
			Seat(2).Hand.Clear();
			Seat(2).Hand.Add(Card(CpRank.Wild, CpSuit.Wild));
			game.Discard(player.Hand[0]);
			Assert.Equal(CpMove.GameOver, game.ExpectedMove);
			Assert.Same(player, game.WinnerPlayer);
			// The points are the others' Points added up: the Nine and the Wild come to 59 between
			// them.
			Assert.Equal(59, player.Points);
		}

		[Fact]
		public void ASavedGameLoadsBack()
		{
			Deal(CpRank.Four, CpRank.Six);
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			game.ToBinary(new System.IO.BinaryWriter(stream));
			CpGame loaded = new CpGame();
			// Written with ToBinary and read back into a fresh CpGame; a buffer that holds no
			// saved game makes LoadCheckPoint return false.
			Assert.True(loaded.LoadCheckPoint(new System.IO.BinaryReader(new System.IO.MemoryStream(stream.ToArray()))));
			Assert.Equal(game.CurrentPlayer.Hand, loaded.CurrentPlayer.Hand);
			Assert.Equal(game.TopDiscard, loaded.TopDiscard);
			Assert.Equal(3, loaded.Players.Count);
			Assert.False(new CpGame().LoadCheckPoint(new System.IO.BinaryReader(new System.IO.MemoryStream(new byte[8]))));
		}
	}
}

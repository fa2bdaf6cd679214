/*
 * Plays Klondike from its prefab or from the menu, through taps on the stock and the Undo button
 * and drags of cards onto piles. Each test first loads the game, which runs a second of frames
 * before any move. The tests read pile contents, reveal flags, the stock's window and the score
 * fields, and compare the score with the controller's own scoring constants rather than fixed
 * numbers. MoveThatReveals and NearlyFinished set up positions in which a single drag has a known
 * outcome.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Klondike from its prefab (the first easy deal), played by taps on the big pile and drags of the cards.</summary>
	public class SolitaireTests : Sandbox
	{
		GameObject game;
		SolitaireController solitaire;

		public SolitaireTests()
		{
			// Registers a builder that adds an AudioManager object with numeroCanali set to 4.
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
		}

		void Load(GameObject root)
		{
			game = root;
			solitaire = game.GetComponent<SolitaireController>();
			PlayerLoop.Run(1f);
		}

		void LoadPrefab() => Load(Object.Instantiate(Resources.Load<GameObject>("Games/solitaire")));

		BigPile Stock => game.transform.Find("Layout/BigPile").GetComponent<BigPile>();

		void TapStock()
		{
			HostInput.Tap(Stock.gameObject);
			PlayerLoop.Run(0.5f);
		}

		/// <summary>
		/// A drop aims at the last card of a pile, or at the pile itself when the pile is empty.
		/// </summary>
		static Vector3 End(Pile pile) => pile.cards.Count > 0 ? pile.cards.Last().transform.position : pile.transform.position;

		void DragTo(Card card, Pile pile)
		{
			HostInput.Drag(card.gameObject, End(pile));
			PlayerLoop.Run(0.5f);
		}

		static CardInfo Info(int number, Suit suit) => new CardInfo { number = number, suit = suit };

		// A move that turns up a hidden card: a column's face-up run onto another column or a foundation.
		(Card, Pile) MoveThatReveals()
		{
			// Looks at each column's first face-up card; when it is the column's bottom card,
			// nothing hidden lies under it and the column is skipped.
			foreach (GamePile from in solitaire.gamePiles)
			{
				Card first = from.cards.FirstOrDefault(c => c.isRevealed);
				if (first == null || from.cards.IndexOf(first) == 0)
					continue;
				// A lone face-up card may also go to a foundation, but a run of several cards only
				// to another column.
				bool single = first == from.cards.Last();
				foreach (Pile to in solitaire.gamePiles.Concat<Pile>(solitaire.targetPiles))
					if (to != from && to.CanPlaceHere(first.info) && (single || to.IsGamePile()))
						return (first, to);
			}
			// (null, null) tells the caller that no such move exists yet.
			return (null, null);
		}

		[Fact]
		public void DraggingARunTurnsUpTheCardUnderItAndScores()
		{
			LoadPrefab();
			// The deal puts 1 + 2 + … + 7 = 28 cards in the seven columns, with only the top card
			// of each face up.
			Assert.Equal(28, solitaire.gamePiles.Sum(p => p.cards.Count));
			Assert.Equal(7, solitaire.gamePiles.Sum(p => p.cards.Count(c => c.isRevealed)));

			(Card card, Pile to) = MoveThatReveals();
			// Dealing from the stock up to 30 times gives a usable card the chance to turn up when
			// the first deal has no such move.
			for (int taps = 0; card == null && taps < 30; taps++)
			{
				TapStock();
				(card, to) = MoveThatReveals();
			}
			Assert.NotNull(card);
			Pile from = card.currentPile;
			// The card just beneath the moved one is the card the move should turn face up.
			Card under = from.cards[from.cards.IndexOf(card) - 1];
			int score = solitaire.score;

			DragTo(card, to);

			Assert.Same(to, card.currentPile);
			Assert.True(under.isRevealed);
			Assert.Same(under, from.cards.Last());
			// Revealing a card always scores revealCard, and reachTargetPile is added only when
			// the move landed on a foundation.
			Assert.Equal(score + solitaire.revealCard + (to.IsTargetPile() ? solitaire.reachTargetPile : 0), solitaire.score);

			// Undo has to put back the card, the hidden state of the card beneath and the score.
			TapUndo();
			Assert.Same(from, card.currentPile);
			Assert.False(under.isRevealed);
			Assert.Equal(score, solitaire.score);
		}

		void TapUndo()
		{
			HostInput.Tap(game.transform.Find("UI/Undo").gameObject);
			PlayerLoop.Run(0.5f);
		}

		[Fact]
		public void UndoTakesBackADealWhileUndosRemain()
		{
			LoadPrefab();
			for (int i = 0; i < 4; i++)
			{
				TapStock();
				TapUndo();
				// The first three undos take the deal back to a window of 0; on the fourth pass
				// the dealt card stays, so window.y is 1.
				Assert.Equal(i < 3 ? 0 : 1, Stock.window.y);
			}
			Assert.True(Stock.cards[0].isRevealed);
			Assert.False(Stock.cards[1].isRevealed);
		}

		[Fact]
		public void ADropWhereTheRulesRefuseGoesBack()
		{
			LoadPrefab();
			GamePile from = solitaire.gamePiles[6];
			Card card = from.cards.Last();
			// First throws if every other column would accept the card, so the test relies on the
			// deal leaving one that refuses it.
			Pile refusing = solitaire.gamePiles.First(p => p != from && !p.CanPlaceHere(card.info));
			Vector3 home = card.transform.position;

			DragTo(card, refusing);

			Assert.Same(from, card.currentPile);
			Assert.Equal(home, card.transform.position);
			Assert.Equal(0, solitaire.score);
			// The seventh column still holds all seven of its dealt cards.
			Assert.Equal(7, from.cards.Count);
		}

		[Fact]
		public void ColumnsTakeOneLowerInTheOtherColourAndAnEmptyOneOnlyAKing()
		{
			LoadPrefab();
			GamePile pile = solitaire.gamePiles[0];
			CardInfo end = pile.PileEnd;
			// When the end card's suit is at or below DIAMONDS, CLUBS is used as the other-colour
			// suit and DIAMONDS as the same-colour suit; otherwise HEARTS and SPADES are used.
			Suit red = end.suit <= Suit.DIAMONDS ? Suit.CLUBS : Suit.HEARTS, same = end.suit <= Suit.DIAMONDS ? Suit.DIAMONDS : Suit.SPADES;
			// A card one lower is accepted only when such a card exists: an ace end (number 1) has
			// none below it.
			Assert.Equal(end.number > 1, pile.CanPlaceHere(Info(end.number - 1, red)));
			Assert.False(pile.CanPlaceHere(Info(end.number - 1, same)));
			Assert.False(pile.CanPlaceHere(Info(end.number + 1, red)));

			// The first column holds only one card, so grabbing its end card leaves it empty for
			// the king check.
			Assert.NotNull(pile.Grab(end));
			Assert.True(pile.CanPlaceHere(Info(13, Suit.SPADES)));
			Assert.False(pile.CanPlaceHere(Info(12, Suit.HEARTS)));
		}

		[Fact]
		public void FoundationsTakeTheirSuitFromTheAceUp()
		{
			LoadPrefab();
			// Foundations are indexed by the suit's enum value.
			TargetPile hearts = solitaire.targetPiles[(int)Suit.HEARTS];
			Assert.False(hearts.CanPlaceHere(Info(2, Suit.HEARTS)));
			Assert.False(hearts.CanPlaceHere(Info(1, Suit.SPADES)));
			Assert.True(hearts.CanPlaceHere(Info(1, Suit.HEARTS)));
			// Insert places the ace directly, without a drag, so the next check sees a foundation
			// that already holds one card.
			hearts.Insert(new List<Card> { solitaire.cardObjects[Info(1, Suit.HEARTS)] });
			Assert.True(hearts.CanPlaceHere(Info(2, Suit.HEARTS)));
			Assert.False(hearts.CanPlaceHere(Info(3, Suit.HEARTS)));
		}

		[Fact]
		public void TheStockDealsOneByOneThenEachResetCostsItsScore()
		{
			LoadPrefab();
			BigPile stock = Stock;
			// 52 − 28 = 24 cards are left in the stock after the deal.
			Assert.Equal(24, stock.cards.Count);
			for (int i = 1; i <= 24; i++)
			{
				TapStock();
				Assert.Equal(i, stock.window.y);
				Assert.True(stock.cards[i - 1].isRevealed);
			}
			Assert.True(stock.transform.Find("Restart").gameObject.activeSelf);

			TapStock();
			Assert.Equal(0, stock.window.y);
			Assert.False(stock.cards[0].isRevealed);
			// The first turnover of the stock costs resetBigPile[0], added to a score of 0.
			Assert.Equal(solitaire.resetBigPile[0], solitaire.score);
			// 25 taps are 24 deals and one more turnover, which adds resetBigPile[1].
			for (int i = 0; i < 25; i++)
				TapStock();
			Assert.Equal(solitaire.resetBigPile[0] + solitaire.resetBigPile[1], solitaire.score);
		}

		// Every card on its foundation but the four kings, which lie face up on the columns.
		void NearlyFinished()
		{
			// Setup with an empty list empties every column, foundation and the stock before the
			// cards are placed by hand.
			foreach (Pile pile in solitaire.gamePiles.Concat<Pile>(solitaire.targetPiles).Append(Stock))
				pile.Setup(new List<CardInfo>());
			foreach (TargetPile target in solitaire.targetPiles)
				target.Insert(Enumerable.Range(1, 12).Select(n => solitaire.cardObjects[Info(n, target.suit)]).ToList());
			for (int s = 0; s < 4; s++)
				solitaire.gamePiles[s].Insert(new List<Card> { solitaire.cardObjects[Info(13, (Suit)s)] });
			foreach (Card king in solitaire.gamePiles.SelectMany(p => p.cards))
				king.Reveal(false);
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void ANearlyFinishedDealIsWonFromTheMenu()
		{
			Load(GamesFromMenu.Start("solitaire"));
			NearlyFinished();
			for (int s = 0; s < 4; s++)
				DragTo(solitaire.cardObjects[Info(13, (Suit)s)], solitaire.targetPiles[s]);
			PlayerLoop.Run(3f);

			// Only the four king drags score, each adding reachTargetPile.
			Assert.Equal(4 * solitaire.reachTargetPile, solitaire.score);
			Assert.True(solitaire.ended);
			Assert.True(solitaire.gameWon);
			// A first win sets the statistics streak for this difficulty to "1".
			Assert.Equal("1", CalveNor.SyviRex.Statistics.GetStatistics("solitaire", solitaire.diff).Single(s => s.key == "streak").value);
		}
	}
}

/*
 * Tests FreeCell from the prefab or from the menu. Piles are found by name under Layout: Pile0-7
 * are the columns, Free0 and Free1 are used as free cells, and Target0-3 are the foundations.
 * Cards are fetched from cardObjects by number and suit, moved by tapping them or dragging them
 * onto the end of a pile, and taken back with the Undo button. Each helper runs the player loop
 * after acting, so moves have settled before the next assertion. The tests check where cards are,
 * their positions, the score and move count, and resuming a game, restarting it and winning it.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Freecell;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;
using Xunit;
using Card = CalveNor.TwoPlayers.Freecell.Card;
using GamePile = CalveNor.TwoPlayers.Freecell.GamePile;
using Pile = CalveNor.TwoPlayers.Freecell.Pile;
using TargetPile = CalveNor.TwoPlayers.Freecell.TargetPile;

namespace CalveNor.Tests
{
	/// <summary>FreeCell from its prefab (an easy level), played by drags and taps of the cards and the undo button.</summary>
	public class FreecellTests : Sandbox
	{
		GameObject game;
		FreecellController freecell;

		public FreecellTests()
		{
			PlayerLoop.Build(() => new GameObject("Audio").AddComponent<AudioManager>().numeroCanali = 4);
		}

		void Load(GameObject root)
		{
			game = root;
			freecell = game.GetComponent<FreecellController>();
			PlayerLoop.Run(1f);
		}

		void LoadPrefab() => Load(Object.Instantiate(Resources.Load<GameObject>("Games/freecell")));

		T PileAt<T>(string name) where T : Pile => game.transform.Find("Layout/" + name).GetComponent<T>();

		IEnumerable<Pile> Piles(string prefix, int count) => Enumerable.Range(0, count).Select(i => PileAt<Pile>(prefix + i));

		/// <summary>
		/// A CardInfo built from number and suit is used as the key into cardObjects.
		/// </summary>
		Card CardOf(int number, Suit suit) => freecell.cardObjects[new CardInfo { number = number, suit = suit }];

		/// <summary>
		/// The drop point is the last card of the pile, or the pile itself when it is empty.
		/// </summary>
		static Vector3 End(Pile pile) => pile.cards.Count > 0 ? pile.cards.Last().transform.position : pile.transform.position;

		void DragTo(Card card, Pile pile)
		{
			HostInput.Drag(card.gameObject, End(pile));
			PlayerLoop.Run(0.5f);
		}

		void TapUndo()
		{
			HostInput.Tap(game.transform.Find("UI/Undo").gameObject);
			PlayerLoop.Run(0.5f);
		}

		void Tap(Card card)
		{
			HostInput.Tap(card.gameObject);
			PlayerLoop.Run(0.5f);
		}

		// Easy level 8: Pile0 is 10C 13C 2H 4D 10S 4C 1D, Pile1 ends 8H 5D, Pile7 ends 6H 1S.
		[Fact]
		public void CardsGoToFoundationsAFreeCellAndAnotherColumnAndComeBackByUndo()
		{
			LoadPrefab();
			Assert.Equal(8, freecell.Level);
			Assert.Equal(52, Piles("Pile", 8).Sum(p => p.cards.Count));

			Tap(CardOf(1, Suit.DIAMONDS));
			Tap(CardOf(1, Suit.SPADES));
			// A tapped ace goes to its foundation: diamonds to Target1, spades to Target3.
			Assert.Same(PileAt<Pile>("Target1"), CardOf(1, Suit.DIAMONDS).currentPile);
			Assert.Same(PileAt<Pile>("Target3"), CardOf(1, Suit.SPADES).currentPile);

			DragTo(CardOf(4, Suit.CLUBS), PileAt<Pile>("Pile1"));
			Assert.Same(CardOf(4, Suit.CLUBS), PileAt<Pile>("Pile1").cards.Last());
			Assert.Equal(4, freecell.score);
			DragTo(CardOf(10, Suit.SPADES), PileAt<Pile>("Free0"));
			Assert.Same(PileAt<Pile>("Free0"), CardOf(10, Suit.SPADES).currentPile);
			// With 1D, 4C and 10S gone from Pile0, 4D is now its last card.
			Assert.Same(CardOf(4, Suit.DIAMONDS), PileAt<Pile>("Pile0").cards.Last());

			TapUndo();
			Assert.Same(CardOf(10, Suit.SPADES), PileAt<Pile>("Pile0").cards.Last());
			// The undone card is back in line with Pile0 on x.
			Assert.Equal(PileAt<Pile>("Pile0").transform.position.x, CardOf(10, Suit.SPADES).transform.position.x);
			Assert.Empty(PileAt<Pile>("Free0").cards);
			// The undo leaves numMoves at four, one for each move made before it.
			Assert.Equal(4, freecell.numMoves);
		}

		[Fact]
		public void AGameLeftHalfwayResumesWithItsUndo()
		{
			LoadPrefab();
			Tap(CardOf(1, Suit.DIAMONDS));
			DragTo(CardOf(4, Suit.CLUBS), PileAt<Pile>("Pile1"));
			DragTo(CardOf(10, Suit.SPADES), PileAt<Pile>("Free0"));
			// The game is destroyed half-way through, and the next LoadPrefab has to bring back
			// this state.
			Object.Destroy(game);
			PlayerLoop.Run(0.5f);

			LoadPrefab();
			Assert.Same(PileAt<Pile>("Target1"), CardOf(1, Suit.DIAMONDS).currentPile);
			Assert.Same(CardOf(4, Suit.CLUBS), PileAt<Pile>("Pile1").cards.Last());
			Assert.Same(PileAt<Pile>("Free0"), CardOf(10, Suit.SPADES).currentPile);
			// Pile0 has lost 1D, 4C and 10S, and Pile1 has gained 4C.
			Assert.Equal(new[] { 4, 8, 7, 7, 6, 6, 6, 6 }, Piles("Pile", 8).Select(p => p.cards.Count));
			// 4C is Pile1's eighth card, so it sits seven VerticalDistance steps below the pile's
			// y.
			Assert.Equal(PileAt<Pile>("Pile1").transform.position.y - 7 * freecell.VerticalDistance, CardOf(4, Suit.CLUBS).transform.position.y);
			TapUndo();
			Assert.Same(CardOf(10, Suit.SPADES), PileAt<Pile>("Pile0").cards.Last());
		}

		[Fact]
		public void RestartDealsTheLevelAgain()
		{
			LoadPrefab();
			Tap(CardOf(1, Suit.DIAMONDS));
			Assert.True(freecell.TryRestart());
			PlayerLoop.Run(2f);
			Assert.Same(CardOf(1, Suit.DIAMONDS), PileAt<Pile>("Pile0").cards.Last());
			// 1D is dealt again as Pile0's seventh card, six VerticalDistance steps below the
			// first card's height.
			Assert.Equal(new Vector2(74f, 1420f - 6 * freecell.VerticalDistance), (Vector2)CardOf(1, Suit.DIAMONDS).transform.position);
			Assert.Empty(PileAt<Pile>("Target1").cards);
		}

		[Fact]
		public void ACardWhereTheRulesRefuseGoesBack()
		{
			LoadPrefab();
			Card nine = CardOf(9, Suit.HEARTS);
			Vector3 home = nine.transform.position;
			DragTo(nine, PileAt<Pile>("Pile1"));
			// The refused drop leaves 9H in Pile2 at the position it started from.
			Assert.Same(PileAt<Pile>("Pile2"), nine.currentPile);
			Assert.Equal(home, nine.transform.position);
			DragTo(nine, PileAt<Pile>("Target0"));
			Assert.Same(PileAt<Pile>("Pile2"), nine.currentPile);
			// Neither refused drop counted as a move.
			Assert.Equal(0, freecell.numMoves);
		}

		[Fact]
		public void AMoveCarriesOneCardMoreThanTheEmptyCellsDoubledPerEmptyColumn()
		{
			LoadPrefab();
			// With the four free cells empty and no empty column, the limit is 4 + 1 = 5.
			Assert.Equal(5, freecell.GetMaximumDragChainLength(13));
			DragTo(CardOf(1, Suit.DIAMONDS), PileAt<Pile>("Free0"));
			DragTo(CardOf(4, Suit.CLUBS), PileAt<Pile>("Free1"));
			// With two cells filled, the limit is 2 + 1 = 3.
			Assert.Equal(3, freecell.GetMaximumDragChainLength(13));
		}

		[Fact]
		public void UndosRunOutAfterThree()
		{
			LoadPrefab();
			// Four rounds of a move followed by an undo; the fourth undo is refused and shows a
			// toast.
			for (int i = 0; i < 4; i++)
			{
				DragTo(CardOf(1, Suit.DIAMONDS), PileAt<Pile>("Free0"));
				TapUndo();
			}
			Assert.Same(PileAt<Pile>("Free0"), CardOf(1, Suit.DIAMONDS).currentPile);
			Assert.Equal("No undos left", CalveNor.SyviRex.Toast.VistaToast.attuale.testo.text);
		}

		[Fact]
		public void ANearlyFinishedDealIsWonFromTheMenu()
		{
			Load(GamesFromMenu.Start("freecell"));
			// Every card on its foundation but the kings, which end four columns.
			foreach (Pile pile in Piles("Pile", 8))
				pile.cards.Clear();
			foreach (TargetPile target in Piles("Target", 4).Cast<TargetPile>())
				target.Insert(Enumerable.Range(1, 12).Select(n => CardOf(n, target.suit)).ToList(), false);
			for (int s = 0; s < 4; s++)
				PileAt<Pile>("Pile" + s).Insert(new List<Card> { CardOf(13, (Suit)s) }, false);
			PlayerLoop.Run(1f);

			for (int s = 0; s < 4; s++)
				Tap(CardOf(13, (Suit)s));
			PlayerLoop.Run(3f);

			Assert.True(freecell.ended);
			Assert.True(freecell.gameWon);
			// The win sets the streak statistic for this difficulty to 1.
			Assert.Equal("1", CalveNor.SyviRex.Statistics.GetStatistics("freecell", freecell.diff).Single(s => s.key == "streak").value);
		}
	}
}

/*
 * Checks Water Sort through the menu and from its prefab, reading each bottle's colour ids as a
 * digit string, bottom first. Board joins the five spots with spaces, so an empty bottle shows as
 * nothing, as in the trailing double space. Pour taps the source, then the target, and waits 2
 * seconds. SetBoard stages a position, and ToState feeds both Solved and the Solver.
 */
using System.Linq;
using CalveNor.Games.WaterSort;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Water Sort: tap a bottle, then the one to pour into. Easy level 1 is 0001 1112 2220 - - (bottom first).</summary>
	public class WaterSortTests : Sandbox
	{
		GameObject game;

		static string Contents(BottleController b) => string.Concat(b.bottleColorIds);

		BottleController Bottle(int i) => game.transform.Find("Spots/Spot" + i + "/Bottle(Clone)").GetComponent<BottleController>();

		string Board => string.Join(" ", Enumerable.Range(0, 5).Select(i => Contents(Bottle(i))));

		void Pour(int from, int to)
		{
			HostInput.Tap(Bottle(from).gameObject);
			HostInput.Tap(Bottle(to).gameObject);
			PlayerLoop.Run(2f);
		}

		void Prefab()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/waterSort"));
			PlayerLoop.Run(0.5f);
		}

		[Fact]
		public void LevelSolvedFromTheMenuWithARefusedPourAndAnUndoThenTheNextLevel()
		{
			game = GamesFromMenu.Start("waterSort", -300f);
			PlayerLoop.Run(1f);
			Assert.Equal("001", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
			// Pouring a 1 onto a 2 in a bottle holding four is refused and the board stays the
			// same. Pouring from 0 to 3 moves the top 1 into the empty bottle, and Undo reverts
			// it.
			Pour(0, 1);
			Assert.Equal("0001 1112 2220  ", Board);
			Pour(0, 3);
			Assert.Equal("000 1112 2220 1 ", Board);
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal("0001 1112 2220  ", Board);
			// Five pours solve it: the 1 to bottle 3, the 2 to bottle 4, the top 0 onto 000, the 2
			// back onto 222, and the 1 onto 111.
			Pour(0, 3);
			Pour(1, 4);
			Pour(2, 0);
			Pour(4, 2);
			Pour(3, 1);
			Assert.Equal("0000 1111 2222  ", Board);
			PlayerLoop.Run(2f);
			Assert.True(game.GetComponent<WaterSortController>().gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess").activeSelf);

			HostInput.Tap(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess/PlayAgain"));
			PlayerLoop.Run(2f);
			game = GamesFromMenu.Find("Main/Game/Container/waterSort(Clone)");
			Assert.Equal("002", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
			Assert.Equal("1202 1102 1020  ", Board);
		}

		// Fills the level's bottles as the controller does when it loads a level.
		void SetBoard(params string[] contents)
		{
			for (int i = 0; i < contents.Length; i++)
			{
				// c - '0' turns a digit into its colour id, so '2' gives 2; Init runs only after
				// the bottle is refilled.
				Bottle(i).Reset(false);
				foreach (char c in contents[i])
					Bottle(i).AddColor(c - '0');
				Bottle(i).Init();
			}
		}

		[Fact]
		public void ARefusedPourPutsTheBottleBackAndALegalOnePours()
		{
			Prefab();
			Pour(0, 1);
			Assert.Equal("0001 1112 2220  ", Board);
			// After the refused pour the Moving child is back at height 0, and after the legal
			// pour it is at the origin.
			Assert.Equal(0f, Bottle(0).transform.Find("Moving").localPosition.y);
			Pour(0, 3);
			Assert.Equal("000 1112 2220 1 ", Board);
			Assert.Equal(Vector3.zero, Bottle(0).transform.Find("Moving").localPosition);
		}

		[Fact]
		public void APourTakesTheTopRunAsFarAsItFitsAndUndoReturnsIt()
		{
			Prefab();
			SetBoard("0111", "221", "0", "", "");
			// The run of three 1s pours only as far as bottle 1's one free unit. The two 1s left
			// then go to the empty bottle 4, and Undo reverts just that last pour.
			Pour(0, 1);
			Assert.Equal("011 2211 0  ", Board);
			Pour(0, 4);
			Assert.Equal("0 2211 0  11", Board);
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal("011 2211 0  ", Board);
		}

		[Fact]
		public void SolvedWhenEveryBottleIsEmptyOrFullOfOneColour()
		{
			Prefab();
			WaterSortController c = game.GetComponent<WaterSortController>();
			Assert.False(c.ToState().Solved());
			// A colour split across bottles (222 and 2) and a mixed bottle both fail; only full
			// single-colour or empty bottles pass.
			SetBoard("0000", "1111", "222", "2", "");
			Assert.False(c.ToState().Solved());
			SetBoard("0000", "1111", "2221", "", "");
			Assert.False(c.ToState().Solved());
			SetBoard("0000", "1111", "2222", "", "");
			Assert.True(c.ToState().Solved());
		}

		[Fact]
		public void TheSolverFindsAShortestSolutionOrNone()
		{
			Prefab();
			WaterSortController c = game.GetComponent<WaterSortController>();
			SolutionInf s = new Solver(c.ToState()).Solve();
			// Level 1 takes four moves, and a best first move pours from bottle 0, 1 or 2 into
			// empty bottle 3 or 4. Two mixed bottles with three empties take 7 moves, and with no
			// empty bottle there is no solution (-1).
			Assert.Equal(4, s.solutionMinDepth);
			Assert.Contains((s.bestFirstMoveFrom, s.bestFirstMoveTo), new (sbyte, sbyte)[] { (0, 3), (0, 4), (1, 3), (1, 4), (2, 3), (2, 4) });
			SetBoard("0101", "1010", "", "", "");
			Assert.Equal(7, new Solver(c.ToState()).Solve().solutionMinDepth);
			SetBoard("0101", "1010", "2222", "3333", "4444");
			Assert.Equal(-1, new Solver(c.ToState()).Solve().solutionMinDepth);
		}
	}
}

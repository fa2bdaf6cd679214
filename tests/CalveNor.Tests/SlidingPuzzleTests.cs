/*
 * Plays the sliding puzzle through taps on its pieces, either from the menu on Hard or from its
 * prefab under a stub view on Easy. Pieces are looked up by name after the shuffle has had time to
 * run. NearlySolve writes every piece back to its home and then swaps one piece with the Blank, so
 * a single tap decides the win. The asserts read the controller singleton's flags and the results
 * the stub view records.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.FourPlayers.SlidingPuzzle;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class SlidingPuzzleTests : Sandbox
	{
		/// <summary>The view a single-player game runs under: it records the result screens.</summary>
		class SoloView : GameView
		{
			/// <summary>
			/// Each single-player result screen the game asks for, in order, so a win can be
			/// checked as exactly one SINGLE_WIN.
			/// </summary>
			internal readonly List<GameFinishedState> results = new List<GameFinishedState>();

			/// <summary>
			/// Only Red counts as playing, which makes this a one-player game.
			/// </summary>
			internal override bool IsPlayerPlaying(Player player) => player == Player.Red;
			internal override void ShowVictoryScreenSinglePlayer(GameFinishedState gameFinishedState) => results.Add(gameFinishedState);
		}

		SoloView view;
		SlidingPuzzleGameController game;
		Dictionary<string, SlidingPuzzleButton> pieces;

		void StartGame()
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Games/slidingPuzzle"));
			view = new GameObject("GameView").AddComponent<SoloView>();
			view.difficulty = Difficulty.Easy;
			view.aimingView = view.gameObject.AddComponent<AimingView>();
			// One frame runs before InitializeGame so the prefab and the new view have gone
			// through their startup; the three seconds after it give the shuffle time to finish.
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Run(3f);
			Found(go);
		}

		void Found(GameObject go)
		{
			game = SlidingPuzzleGameController.Instance;
			// The true argument includes inactive pieces; ToDictionary throws if two pieces share
			// a name.
			pieces = go.transform.Find("ImageContainer/Puzzle(Clone)").GetComponentsInChildren<SlidingPuzzleButton>(true).ToDictionary(piece => piece.name);
		}

		void Tap(string piece)
		{
			HostInput.Tap(pieces[piece].gameObject);
			PlayerLoop.Run(0.5f);
		}

		/// <summary>Every piece home, then the piece (7 above the Blank on 3 x 3) and the Blank change places.</summary>
		void NearlySolve(string last = "7")
		{
			foreach (SlidingPuzzleButton piece in pieces.Values)
				piece.target = piece.transform.localPosition = piece.home;
			// The Move call passes false for its one flag.
			pieces[last].Move(false);
		}

		[Fact]
		public void HardChosenInTheDifficultyPopupPlaysTheFiveByFivePuzzleToItsEnd()
		{
			GameObject go = GamesFromMenu.Start("slidingPuzzle", 300f);
			PlayerLoop.Run(3f);
			Found(go);
			Assert.Equal(25, pieces.Count);
			// At least one piece away from home shows the board was shuffled before play.
			Assert.Contains(pieces.Values, piece => piece.target != piece.home);

			// On the 5 x 5 board, 23 plays the part that 7 plays on 3 x 3.
			NearlySolve("23");
			Tap("23");
			PlayerLoop.Run(3f);

			Assert.True(game.gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess").activeSelf);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess/Hard").activeSelf);
		}

		[Fact]
		public void AShuffledPuzzleIsPlayedAndANearlySolvedOneFinishedByATap()
		{
			StartGame();
			Assert.Equal(9, pieces.Count);
			Assert.Contains(pieces.Values, piece => piece.target != piece.home);

			// Any piece beside the Blank will do for the first move; the Blank's target is read
			// before the tap, as that is where the piece should end up.
			SlidingPuzzleButton next = pieces.Values.First(piece => piece.name != "Blank" && piece.IsNextToBlank());
			Vector3 blank = pieces["Blank"].target;
			Tap(next.name);
			Assert.Equal(blank, next.transform.localPosition);
			Assert.True(game.doneSomething);

			NearlySolve();
			Tap("7");

			Assert.True(game.gameWon);
			Assert.Equal(new[] { GameFinishedState.SINGLE_WIN }, view.results);
			Assert.True(game.winImage.gameObject.activeSelf);
			Assert.False(game.InvisibleBarrier.activeSelf);
		}

		[Fact]
		public void OnlyAPieceNextToTheBlankMoves()
		{
			StartGame();
			// First throws if every piece were next to the Blank; a 3 x 3 board always has pieces
			// that are not.
			SlidingPuzzleButton far = pieces.Values.First(piece => piece.name != "Blank" && !piece.IsNextToBlank());
			Vector3 place = far.target;

			Tap(far.name);

			Assert.Equal(place, far.target);
			Assert.False(game.doneSomething);
		}

		[Fact]
		public void TheShuffleStaysSolvable()
		{
			StartGame();
			// Pieces in reading order of their places; on a 3 x 3 board a solvable order has an even number of inversions.
			List<int> order = pieces.Values.Where(piece => piece.name != "Blank")
				.OrderByDescending(piece => Mathf.RoundToInt(piece.target.y)).ThenBy(piece => Mathf.RoundToInt(piece.target.x))
				.Select(piece => int.Parse(piece.name)).ToList();
			// For each piece, counts the later pieces with a smaller number; for example the order
			// 2, 1, 3 gives 1 + 0 + 0 = 1 inversion.
			int inversions = order.Select((a, i) => order.Skip(i + 1).Count(b => b < a)).Sum();

			Assert.Equal(0, inversions % 2);
			// Eight distinct numbers means no piece was lost or duplicated by the shuffle.
			Assert.Equal(8, order.Distinct().Count());
		}

		[Fact]
		public void AMoveThatLeavesAPieceAwayDoesNotWin()
		{
			StartGame();
			NearlySolve();

			// The first tap moves 4 away from home, so the board is not solved and no win is
			// recorded; the second tap brings it back, and then 7's tap completes the board.
			Tap("4");
			Assert.False(game.gameWon);
			Tap("4");
			Tap("7");
			Assert.True(game.gameWon);
		}
	}
}

/*
 * Drives the chess-puzzle prefab under a view that only records result screens, tapping board
 * squares and advancing play time, then checks the engine's FEN, the recorded results and the
 * rating text. StartGame must run before Play, Fen or Leave. Leave tears down both the game and
 * the view so that the next StartGame builds a fresh pair, which lets a test check what carries
 * from one game to the next. SetCurrentPuzzle writes the saved feedback record to PlayerPrefs
 * before a start, so the game opens on a chosen puzzle id.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class ChessPuzzlesTests : Sandbox
	{
		/// <summary>The view a single-player game runs under: it records the result screens.</summary>
		class SoloView : GameView
		{
			/// <summary>
			/// Filled in call order, and compared with exact arrays, so a result screen shown twice
			/// would fail the first tests.
			/// </summary>
			internal readonly List<GameFinishedState> results = new List<GameFinishedState>();

			/// <summary>
			/// Red is the only side counted as playing, so taps on the other side's pieces are
			/// expected to select nothing.
			/// </summary>
			internal override bool IsPlayerPlaying(Player player) => player == Player.Red;
			internal override void ShowVictoryScreenSinglePlayer(GameFinishedState gameFinishedState) => results.Add(gameFinishedState);
		}

		SoloView view;
		PuzzleGame game;

		void StartGame()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/chessPuzzles")).GetComponent<PuzzleGame>();
			view = new GameObject("GameView").AddComponent<SoloView>();
			view.aimingView = view.gameObject.AddComponent<AimingView>();
			PlayerLoop.Frame();
			view.InitializeGame();
			// A second of play time passes after initialization before a test reads the board.
			PlayerLoop.Run(1f);
		}

		// A move by taps on its two squares, e.g. "a1a8"; then the computer's answer.
		void Play(string move)
		{
			// The first four characters name the two squares, so "e2e8" taps e2 and then e8; a
			// string shorter than four throws.
			foreach (string square in new[] { move.Substring(0, 2), move.Substring(2, 2) })
				HostInput.Tap(game.transform.Find("Board/Squares/" + square).gameObject);
			// Two seconds of play time give the computer's reply time to land before the next
			// assertion.
			PlayerLoop.Run(2f);
		}

		// The game left as the shell leaves it; the next start makes a new one.
		void Leave()
		{
			game.OnAboutToExit();
			Object.Destroy(game.gameObject);
			Object.Destroy(view.gameObject);
			// Object.Destroy only takes effect at the end of a frame, so this frame keeps the old
			// ChessSharedCore from still being found by Fen after a restart.
			PlayerLoop.Frame();
		}

		static string Fen() => Object.FindObjectOfType<ChessSharedCore>().chessEngine.board.ToFEN();

		/// <summary>
		/// Sets a rating of 1000 and level 1 with empty result lists, so the rating changes checked
		/// in the tests start from a known value.
		/// </summary>
		static void SetCurrentPuzzle(uint id) => PlayerPrefs.SetString("chessPuzzles_feedback", JsonConvert.SerializeObject(new Feedback { elo = 1000, level = 1, curPuzzId = id, recents = new List<PuzzleResultWithId>(), rest = new List<PuzzleResultWithId>() }));

		[Fact]
		public void APuzzleSolvedByTapsRaisesTheRatingAndTheNextFailedByAWrongMoveLowersIt()
		{
			StartGame();
			Assert.Equal("2r3k1/5ppp/8/8/8/8/4R3/4R1K1 w - - 0 1", Fen());
			Play("e2e8");
			// Both rooks have landed on e8 and it is white's move again, so the computer has
			// already answered the first move.
			Assert.Equal("4r1k1/5ppp/8/8/8/8/8/4R1K1 w - - 0 2", Fen());
			Assert.Empty(view.results);
			Play("e1e8");
			Assert.Equal(new[] { GameFinishedState.SINGLE_WIN }, view.results);
			// The win raised the rating from 1000 to 1016 and the level from 1 to 2.
			Assert.Equal("Rating 1016  Level 2", game.ratingText.text);

			Leave();
			StartGame();
			// The next puzzle has black to move, and the player is still the recording view's Red.
			Assert.Equal("r5k1/8/8/8/8/8/5PPP/6K1 b - - 0 1", Fen());
			Play("a8a2");
			Assert.Equal(GameFinishedState.SINGLE_LOSE, view.results.Last());
			// The wrong move cost 12, taking 1016 down to 1004.
			Assert.Equal("Rating 1004  Level 2", game.ratingText.text);
		}

		[Fact]
		public void AnotherMateThanTheSolutionsSolvesThePuzzle()
		{
			SetCurrentPuzzle(4);
			StartGame();
			Play("e1e8");
			Assert.Equal(new[] { GameFinishedState.SINGLE_WIN }, view.results);
		}

		[Fact]
		public void ThePositionIsSetWithThePlayerOnTheSideToMoveWhoseTapsAloneSelect()
		{
			SetCurrentPuzzle(5);
			StartGame();
			Chess2Piece[] pieces = Object.FindObjectsOfType<Chess2Piece>();
			Assert.Equal(8, pieces.Length);
			Assert.Equal(3, pieces.Count(p => p.player == Player.Red));
			Assert.Equal(Player.Red, game.getPlayer());
			HostInput.Tap(game.transform.Find("Board/Squares/c1").gameObject);
			// Tapping c1 selects nothing, while e7 selects a piece of type Torre, so only the
			// player's own pieces can be picked.
			Assert.Null(Object.FindObjectOfType<ChessSharedCore>().selectedPiece);
			HostInput.Tap(game.transform.Find("Board/Squares/e7").gameObject);
			Assert.Equal(Chess2Piece.TipoPezzo.Torre, Object.FindObjectOfType<ChessSharedCore>().selectedPiece.tipoPezzo);
		}

		[Fact]
		public void AnUnfinishedPuzzleComesBackAndAHintHalvesTheGain()
		{
			SetCurrentPuzzle(3);
			StartGame();
			HostInput.Tap(game.transform.Find("UI/Hint").gameObject);
			// The hint highlight sits on the g5 square's world position.
			Assert.Equal(game.transform.Find("Board/Squares/g5").position, Object.FindObjectOfType<ChessSharedCore>().hintHighlight.transform.position);
			Leave();
			StartGame();
			// No SetCurrentPuzzle is called before the second start, yet puzzle 3 opens again at
			// its starting position.
			Assert.Equal("6rk/6pp/8/6N1/8/8/8/6K1 w - - 0 1", Fen());
			// The rating starts at the 1000 set by SetCurrentPuzzle, so 1012 is half of the full
			// gain.
			Play("g5f7");
			// 24 without the hint, against a puzzle rated 200 above.
			Assert.Equal("Rating 1012  Level 2", game.ratingText.text);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Chess2;
using CalveNor.TwoPlayers.Chess2.Engine;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace CalveNor.Games.ChessPuzzles
{
	/// <summary>
	/// Chess puzzles: the position of a puzzle (Resources/ChessPuzzles/puzzles, a PuzzleBucket's puzzles as JSON) is
	/// set on the board, the player finds its moves and the computer answers with the solution's. The right
	/// solution (or any checkmate) raises the rating and the level, a wrong move fails the puzzle and lowers the
	/// rating. Progress (Feedback) is kept in PlayerPrefs; an unfinished puzzle comes back.
	/// </summary>
	public class PuzzleGame : LevelControllerExt, ChessGameI
	{
		const string FeedbackKey = "chessPuzzles_feedback";
		const int StartElo = 1000, EloK = 32, RecentsKept = 10;

		[SerializeField] private ChessSharedCore chessCore;
		public TMP_Text ratingText;

		private Player player, playerSide;
		private Feedback feedback;
		private PuzzleBucket bucket;
		private PuzzleCompact puzzle;
		private string[] solution;
		private int moveIndex;

		protected override void Awake()
		{
			base.Awake();
			string saved = PlayerPrefs.GetString(FeedbackKey, "");
			feedback = saved == "" ? new Feedback { elo = StartElo, level = 1, recents = new List<PuzzleResultWithId>(), rest = new List<PuzzleResultWithId>() } : JsonConvert.DeserializeObject<Feedback>(saved);
			level = feedback.level;
			bucket = ScriptableObject.CreateInstance<PuzzleBucket>();
			bucket.puzzles = JsonConvert.DeserializeObject<List<PuzzleCompact>>(Resources.Load<TextAsset>("ChessPuzzles/puzzles").text);
		}

		public override void Initialize()
		{
			base.Initialize();
			chessCore.Init(this, false, difficultySetting);
			StartPuzzle();
		}

		protected override void Restart()
		{
			base.Restart();
			chessCore.ResetHighlights();
			StartPuzzle();
		}

		protected override void GameIsAboutToExit()
		{
			SaveFeedback();
		}

		protected override void GameIsAboutToPause()
		{
			SaveFeedback();
		}

		/// <summary>
		/// The unfinished puzzle again, else the unplayed one nearest the rating (the lowest id on a tie; when all
		/// are played, the one played longest ago).
		/// </summary>
		void StartPuzzle()
		{
			puzzle = bucket.puzzles.FirstOrDefault(p => p.id == feedback.curPuzzId && !feedback.finishedAlready && !feedback.failedAlready);
			if (puzzle == null)
			{
				List<uint> played = feedback.rest.Concat(Enumerable.Reverse(feedback.recents)).Select(r => r.id).ToList();
				puzzle = bucket.puzzles.Where(p => !played.Contains(p.id)).OrderBy(p => Math.Abs(p.rating - feedback.elo)).ThenBy(p => p.id).FirstOrDefault()
					?? bucket.puzzles.OrderBy(p => played.LastIndexOf(p.id)).First();
				feedback.curPuzzId = puzzle.id;
				feedback.curPuzzTime = 0;
				feedback.curPuzzHintsUsed = 0;
				feedback.failedAlready = feedback.finishedAlready = false;
			}
			solution = puzzle.moves.Split(' ');
			moveIndex = 0;
			chessCore.chessEngine.SetBoard(puzzle.fen);
			chessCore.InitializeFromState();
			playerSide = player = chessCore.chessEngine.SideToMove == (int) PieceColor.White ? Player.Blue : Player.Red;
			canTap = true;
			ShowRating();
			SaveFeedback();
		}

		/// <summary>
		/// After each move on the board: the player's is checked against the solution, the computer's is counted.
		/// </summary>
		public void FatteUnaMossa(ChessSharedCore core)
		{
			string played = Name(core.lastMoveFrom) + Name(core.lastMoveTo);
			if (player != playerSide)
			{
				moveIndex++;
				ChangeTurn();
				return;
			}
			if (played != solution[moveIndex] && !core.chessEngine.IsCheckmated())
			{
				Finish(false);
				return;
			}
			moveIndex++;
			if (moveIndex >= solution.Length || core.chessEngine.IsCheckmated())
			{
				Finish(true);
				return;
			}
			ChangeTurn(false);
			core.chessEngine.puzzleMove = solution[moveIndex];
			core.MakeCPUMove(0f);
		}

		static string Name(Vector2Int coordinate) => Position.toString(21 + coordinate.y + 10 * coordinate.x);

		/// <summary>
		/// The rating moves by the Elo rule against the puzzle's (less gained for each hint); a solved puzzle raises
		/// the level. The result is kept among the recent ones.
		/// </summary>
		void Finish(bool solved)
		{
			canTap = false;
			float expected = 1f / (1f + Mathf.Pow(10f, (puzzle.rating - feedback.elo) / 400f));
			int change = solved ? Mathf.RoundToInt(EloK * (1f - expected) / (1 + feedback.curPuzzHintsUsed)) : -Mathf.RoundToInt(EloK * expected);
			feedback.elo += change;
			if (solved)
				feedback.level++;
			level = feedback.level;
			feedback.finishedAlready = solved;
			feedback.failedAlready = !solved;
			feedback.curPuzzTime = levelTimer.Ms;
			feedback.recents.Insert(0, new PuzzleResultWithId { id = puzzle.id, solved = solved, hintsUsed = feedback.curPuzzHintsUsed, timeMs = feedback.curPuzzTime });
			if (feedback.recents.Count > RecentsKept)
			{
				feedback.rest.Add(feedback.recents[RecentsKept]);
				feedback.recents.RemoveAt(RecentsKept);
			}
			ShowRating();
			SaveFeedback();
			if (solved)
				Victory();
			else
				Loser();
		}

		/// <summary>
		/// A hint: the piece that moves next in the solution is marked.
		/// </summary>
		public void OnHintButtonClicked()
		{
			if (!canTap || player != playerSide)
				return;
			feedback.curPuzzHintsUsed++;
			chessCore.HighlightSquare(Board.Coordinate(Position.fromString(solution[moveIndex])), chessCore.hintHighlight);
			SaveFeedback();
		}

		void ShowRating()
		{
			score = feedback.elo;
			if (ratingText != null)
				ratingText.text = "Rating " + feedback.elo + "  Level " + feedback.level;
		}

		void SaveFeedback()
		{
			PlayerPrefs.SetString(FeedbackKey, JsonConvert.SerializeObject(feedback));
			PlayerPrefs.Save();
		}

		public bool getCanTap() => canTap;

		public void setCanTap(bool b)
		{
			canTap = b;
		}

		public Player getPlayer() => player;

		public void MoveSelectedPieceTo(Chess2Square toSquare)
		{
			chessCore.MakeMove(chessCore.selectedPiece.square, toSquare);
			FatteUnaMossa(chessCore);
		}

		public void ChangeTurn(bool setCanTapTrue = true)
		{
			player = player == Player.Red ? Player.Blue : Player.Red;
			canTap = setCanTapTrue;
		}

		/// <summary>
		/// Puzzles count no pieces.
		/// </summary>
		public void OnDoDie(Chess2Piece piece)
		{
		}

		public void AskForPromotion(Chess2Piece piece, ChessSharedCore core)
		{
			core.PromotePiece(piece.square);
		}
	}
}

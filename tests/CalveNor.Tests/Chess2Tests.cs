/*
 * Tests Chess2 at two levels: whole games played by taps and drags on the board's squares, started
 * from the menu shell or through a TwoPlayersView with the prefab, and the engine's Board and
 * ChessEngine called directly. Positions are read and seeded as FEN strings; a seed is saved under
 * ControllerChess2_Easy_state before StartGame, which then resumes from it. The engine tests count
 * moves to a depth, check special and refused moves and read the winners from
 * ChessSharedCore.isEnd.
 */
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2;
using CalveNor.TwoPlayers.Chess2.Engine;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class Chess2Tests : Sandbox
	{
		const string Board = Shell.Game + "Container/chess2(Clone)/Board/Squares/";

		// A move by taps on its two squares, e.g. "f2f3"; then the time the game takes.
		static void Play(string squares, string root = Board, float wait = 0.5f)
		{
			// The move string is split after its second character; the shell's Board path is
			// looked up with Shell.Find, any other root with GameObject.Find.
			foreach (string square in new[] { squares.Substring(0, 2), squares.Substring(2, 2) })
				HostInput.Tap(root == Board ? Shell.Find(root + square) : GameObject.Find(root + square));
			PlayerLoop.Run(wait);
		}

		static Games.ChessPuzzles.ChessSharedCore Core() => Object.FindObjectOfType<Games.ChessPuzzles.ChessSharedCore>();

		[Fact]
		public void FriendsFromTheMenuPlayFoolsMateToBlacksWin()
		{
			// Fool's mate: f3, e5, g4 (made by a drag rather than taps), then Qh4 mates, so Red is
			// the side moving second.
			Shell.Start("chess2", "VsFriend");
			foreach (string move in new[] { "f2f3", "e7e5" })
				Play(move);
			HostInput.Drag(Shell.Find(Board + "g2"), Shell.Find(Board + "g4").transform.position);
			Play("d8h4");
			PlayerLoop.Run(3f);
			Assert.Equal("Checkmate! Red wins", Shell.Find(Shell.Game + "Container/chess2(Clone)/GameOver/Text").GetComponent<TMPro.TMP_Text>().text);
			Assert.True(Shell.Find(Shell.Game + "UI/VictoryRed").activeSelf);
			Chess2Piece queen = Core().GetSquare(new Vector2Int(4, 7)).piece;
			Assert.Equal((Chess2Piece.TipoPezzo.Regina, Player.Red), (queen.tipoPezzo, queen.player));
		}

		TwoPlayersView view;

		// The prefab started by the shell's part, as the menu starts it.
		void StartGame(bool againstComputer)
		{
			// A frame runs after instantiating and before InitializeGame, then three seconds,
			// enough for the computer's opening move when it plays.
			view = TwoPlayersView.Create(againstComputer, Difficulty.Easy);
			Object.Instantiate(Resources.Load<GameObject>("Games/chess2"));
			PlayerLoop.Frame();
			view.InitializeGame();
			PlayerLoop.Run(3f);
		}

		const string Squares = "chess2(Clone)/Board/Squares/";

		static string Fen() => Core().chessEngine.board.ToFEN();

		[Fact]
		public void TheComputerAnswersEachMoveAndAGameLeftHalfwayResumes()
		{
			StartGame(true);
			// Black is to move on move 1: the computer has already played white's first move, so
			// the taps here play black.
			Assert.Equal(("b", 1), (Fen().Split(' ')[1], Core().chessEngine.board.fullMoves));
			Play("b8c6", Squares, 3f);
			Assert.Contains(" b ", Fen());
			Assert.Equal(2, Core().chessEngine.board.fullMoves);
			string fen = Fen();

			// OnAboutToExit comes before the controller and view are destroyed; the restart then
			// shows the same FEN and all 32 pieces.
			Object.FindObjectOfType<ControllerChess2>().OnAboutToExit();
			Object.Destroy(Object.FindObjectOfType<ControllerChess2>().gameObject);
			Object.Destroy(view.gameObject);
			PlayerLoop.Frame();
			StartGame(true);
			Assert.Equal(fen, Fen());
			Assert.Equal(32, Object.FindObjectsOfType<Chess2Piece>().Length);
		}

		[Fact]
		public void AResumedGameIsMatedAgainstTheComputer()
		{
			// Position after 1. f3 e5 2. g4 with black to move, so d8h4 mates at once.
			new CalveNor.SyviRex.StateLoader("ControllerChess2_Easy_state").SaveState("{\"fenString\": \"rnbqkbnr/pppp1ppp/8/4p3/6P1/5P2/PPPPP2P/RNBQKBNR b KQkq g3 0 2\"}");
			StartGame(true);
			Play("d8h4", Squares, 3f);
			Assert.Equal(1, view.victoryScreens);
			Assert.Equal("Checkmate! Red wins", Object.FindObjectOfType<ControllerChess2>().gameOverPopup.GetComponentInChildren<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void AnUndoIsEarnedEveryTenMovesAndTakesBackTheLastOne()
		{
			StartGame(false);
			string before = null;
			// Knights out and back, a cycle of four moves, so pieces return while the move count
			// grows; before ends as the FEN prior to the 11th move.
			for (int i = 0; i < 11; i++)
			{
				before = Fen();
				Play(new[] { "g1f3", "g8f6", "f3g1", "f6g8" }[i % 4], Squares);
			}
			Assert.NotEqual(before, Fen());
			// Ten moves have earned one undo; using it restores the FEN before the 11th move and
			// the counter falls to 0.
			Assert.Equal("1", GameObject.Find("chess2(Clone)/Undo/Number").GetComponent<TMPro.TMP_Text>().text);
			HostInput.Tap(GameObject.Find("chess2(Clone)/Undo"));
			PlayerLoop.Run(1f);
			Assert.Equal(before, Fen());
			Assert.Equal("0", GameObject.Find("chess2(Clone)/Undo/Number").GetComponent<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void CastlingEnPassantAndPromotionAreMadeByTapsOnTheBoard()
		{
			// White king e1, rooks a1 and h1 with rights KQ, white pawns b7 and e5, black king e8
			// and pawn d7: castling, d7 to d5, e5 takes d6 en passant, Kd8, b7 to b8.
			new CalveNor.SyviRex.StateLoader("ControllerChess2_Easy_state").SaveState("{\"fenString\": \"4k3/1P1p4/8/4P3/8/8/8/R3K2R w KQ - 0 1\"}");
			StartGame(false);
			foreach (string move in new[] { "e1g1", "d7d5", "e5d6", "e8d8", "b7b8" })
				Play(move, Squares, 1f);
			// The pawn on b8 became a queen with no piece asked for.
			Assert.Equal("1Q1k4/8/3P4/8/8/8/8/R4RK1 b - - 0 3", Fen());
			Assert.Equal(Chess2Piece.TipoPezzo.Torre, Piece("f1").tipoPezzo);
			Assert.Null(Piece("h1"));
			Assert.Null(Piece("d5"));
			Assert.Equal((Chess2Piece.TipoPezzo.Regina, Player.Blue), (Piece("b8").tipoPezzo, Piece("b8").player));
			// The rook's object stands on f1's square too, not only in the engine's board.
			Assert.Equal(Piece("f1").transform.position, GameObject.Find(Squares + "f1").transform.position);
		}

		[Fact]
		public void ARestartSetsUpTheOpeningAgain()
		{
			StartGame(false);
			Play("e2e4", Squares);
			Assert.True(Object.FindObjectOfType<ControllerChess2>().TryRestart());
			PlayerLoop.Run(1f);
			Assert.Equal("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1", Fen());
			Assert.Equal(32, Object.FindObjectsOfType<Chess2Piece>().Length);
		}

		static Chess2Piece Piece(string square) => Core().GetSquare(TwoPlayers.Chess2.Engine.Board.Coordinate(Position.fromString(square))).piece;

		/// <summary>
		/// Counts positions depth moves ahead; each move is made on a copy, so board itself never
		/// changes, and depth 0 counts 1. doMove's result is ignored, so the totals match only if
		/// generateMoves yields legal moves alone.
		/// </summary>
		static int Perft(Board board, int depth)
		{
			if (depth == 0)
				return 1;
			int count = 0;
			foreach (Move move in board.generateMoves())
			{
				Board after = new Board(board);
				after.doMove(move.getMove());
				count += Perft(after, depth - 1);
			}
			return count;
		}

		[Theory]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1", 3, 8902)]
		[InlineData("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1", 2, 2039)]
		[InlineData("8/2p5/3p4/KP5r/1R3p1k/8/4P1P1/8 w - - 0 1", 3, 2812)]
		public void LegalMovesAreCountedAsKnownPositionsHaveThem(string fen, int depth, int moves)
		{
			Assert.Equal(moves, Perft(new Board(fen), depth));
		}

		/// <summary>
		/// Kingside castling moves the h1 rook to f1 and drops white's rights (KQkq becomes kq);
		/// after black's queenside castling the full move count is 2; the en passant capture
		/// removes d5; a7a8 becomes a queen.
		/// </summary>
		[Theory]
		[InlineData("r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1", "e1g1", "r3k2r/8/8/8/8/8/8/R4RK1 b kq - 1 1")]
		[InlineData("r3k2r/8/8/8/8/8/8/R3K2R b KQkq - 0 1", "e8c8", "2kr3r/8/8/8/8/8/8/R3K2R w KQ - 1 2")]
		[InlineData("4k3/8/8/3pP3/8/8/8/4K3 w - d6 0 1", "e5d6", "4k3/8/3P4/8/8/8/8/4K3 b - - 0 1")]
		[InlineData("4k3/P7/8/8/8/8/8/4K3 w - - 0 1", "a7a8", "Q3k3/8/8/8/8/8/8/4K3 b - - 0 1")]
		public void CastlingEnPassantAndPromotionMoveTheirOtherPieces(string fen, string move, string after)
		{
			Board board = new Board(fen);
			Assert.True(board.doMove(Move(move)));
			Assert.Equal(after, board.ToFEN());
		}

		/// <summary>
		/// Rows: the f2 rook attacks f1, which the king crosses; a bishop stands on f1; the K right
		/// is missing; the black rook on h1 checks the king; a black rook fills d4; the e2 bishop
		/// shields the king from the e7 rook.
		/// </summary>
		[Theory]
		[InlineData("4k3/8/8/8/8/8/5r2/R3K2R w KQ - 0 1", "e1g1")]
		[InlineData("4k3/8/8/8/8/8/8/R3Kb1R w KQ - 0 1", "e1g1")]
		[InlineData("4k3/8/8/8/8/8/8/R3K2R w Q - 0 1", "e1g1")]
		[InlineData("4k3/8/8/8/8/8/8/R3K2r w Q - 0 1", "e1c1")]
		[InlineData("4k3/8/8/8/3r4/8/3P4/3K4 w - - 0 1", "d2d4")]
		[InlineData("4k3/4r3/8/8/8/8/4B3/4K3 w - - 0 1", "e2d3")]
		public void MovesThatCastleThroughCheckOrLeaveTheKingInCheckAreRefused(string fen, string move)
		{
			Assert.False(new Board(fen).doMove(Move(move)));
		}

		/// <summary>
		/// Rows: Fool's mate with white to move, so Red has won; black's king on a8 has no move yet
		/// is not in check, a stalemate; the queen on b7, covered by the king on b6, mates. isEnd
		/// lists the winners, empty for a stalemate.
		/// </summary>
		[Theory]
		[InlineData("rnb1kbnr/pppp1ppp/8/4p3/6Pq/5P2/PPPPP2P/RNBQKBNR w KQkq - 1 3", Player.Red)]
		[InlineData("k7/8/1Q6/8/8/8/8/4K3 b - - 0 1", null)]
		[InlineData("k7/1Q6/1K6/8/8/8/8/8 b - - 0 1", Player.Blue)]
		public void CheckmateNamesTheWinnerAndStalemateNone(string fen, Player? winner)
		{
			Games.ChessPuzzles.ChessSharedCore core = new GameObject().AddComponent<Games.ChessPuzzles.ChessSharedCore>();
			ChessEngine engine = new ChessEngine(core, false);
			engine.SetBoard(fen);
			engine.UpdateState();
			Assert.Equal(winner == null ? new Player[0] : new[] { winner.Value }, core.isEnd);
		}

		[Fact]
		public void AGameInProgressIsNotEnded()
		{
			Games.ChessPuzzles.ChessSharedCore core = new GameObject().AddComponent<Games.ChessPuzzles.ChessSharedCore>();
			ChessEngine engine = new ChessEngine(core, false);
			engine.SetBoard("4k3/8/8/8/8/8/8/R3K3 b Q - 0 1");
			engine.UpdateState();
			// isEnd stays null while play goes on, unlike the empty array of a stalemate.
			Assert.Null(core.isEnd);
		}

		[Theory]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1")]
		[InlineData("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1")]
		[InlineData("rnbqkbnr/pp1ppppp/8/2p5/4P3/8/PPPP1PPP/RNBQKBNR w KQkq c6 0 2")]
		[InlineData("8/8/8/8/8/8/8/k6K b - - 42 99")]
		public void AFenStringIsReadAndWrittenBackAsItWas(string fen)
		{
			Assert.Equal(fen, new Board(fen).ToFEN());
		}

		/// <summary>
		/// Packs a UCI move into 16 bits: the from square ORed with the to square shifted left by
		/// 7; &lt;&lt; binds tighter than |, so no more parentheses are needed.
		/// </summary>
		static ushort Move(string uci) => (ushort) (Position.fromString(uci) | Position.fromString(uci.Substring(2)) << 7);
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using CalveNor.SyviRex;

using CalveNor.Shared.NPlayers;
using Random = UnityEngine.Random;

using CalveNor.TwoPlayers.Chess2;

namespace CalveNor.Games.ChessPuzzles
{
	public class ChessSharedCore : MonoBehaviour, ChessControllerI
	{
		public enum InputType { Release, DragBegin, Drag, Tap };
		[SerializeField] bool allowPreMoves, playTremolo;

		public PoolSystem poolValidMoves, poolInvalidMoves, poolPieces;
		public Sprite[] spritePezzi;
		public ParticleSystem avvertimentoScacco;
		[Header("Highlights")]
		public GameObject opponentMoveHighlight1, opponentMoveHighlight2, playerMoveHighlight1, playerMoveHighlight2, hintHighlight;
		[Header("Sound")]
		public AudioSource audioTremolo;
		public AudioClip suonoSelezionato, suonoPromosso, suonoMangiato;
		public AudioClip[] suonoMosso;
		[Header("Look")]
		public Color redPieceColor;
		public Color bluePieceColor;
		[Tooltip("The 64 square objects, row by row from (0,0)")]
		public Transform squares;

		[ReadOnly] public Chess2Piece selectedPiece;
		[ReadOnly] public bool showBlackPerspective, lastUpdatedPerspectiveWasBlack;
		[ReadOnly] internal bool isInCheck;
		List<Chess2Piece> movingPieces;
		bool canTap => parent.getCanTap();

		internal List<Chess2Move> possibleMoves;
		public Grid2D<Chess2Square> board;
		internal ChessEngine chessEngine;
		Action promotePieceBeforeNextTurn;

		// These are used just for remembering the original data given in Init
		ChessGameI parent;
		bool trackBotStats;
		Difficulty difficulty;
		bool isPvp;
		public Vector2Int lastMoveFrom, lastMoveTo;
		public bool inDrag;
		public Chess2Piece pieceBeingDragged;

		internal List<PremoveInf> premoves;
		bool someoneIsMoving;
		internal class PremoveInf
		{
			internal Timer timer;
			internal InputType inputType;
		}

		public void Init(ChessGameI parent, bool loadOpeningBook, Difficulty difficulty, bool trackBotStats = false, bool initAlphaBeta = true, bool isPvp = false)
		{
#if !USE_DEV
			this.trackBotStats = false;
#else
			this.trackBotStats = trackBotStats;
#endif
			this.parent = parent;
			this.isPvp = isPvp;
			this.difficulty = difficulty;

			// Initialization of board variables
			lastMoveFrom = lastMoveTo = new Vector2Int(-1, -1);
			inDrag = false;

			// Clears the board variable: its squares, one a child of squares, row by row
			board = new Grid2D<Chess2Square>(8, 8);
			for (int i = 0; i < 64; i++)
				board.Set(i / 8, i % 8, new Chess2Square { coordinate = new Vector2Int(i / 8, i % 8), transform = squares.GetChild(i) });

			isInCheck = false;

			// Used to show possible moves
			possibleMoves = new List<Chess2Move>();

			// Used for the current selection
			selectedPiece = null;

			// Used for when a piece pauses before moving to the destination place
			movingPieces = new List<Chess2Piece>();
			showBlackPerspective = true;
			lastUpdatedPerspectiveWasBlack = true;
			_vfx = GetComponent<VFX>();
			PieceLook look = new PieceLook(this, poolPieces.cubePrefab);
			instantiateq = look;
			MyPlayers = new[] { new ChessPlayerPieces { instantiateMaterial = look }, new ChessPlayerPieces { instantiateMaterial = look } };
			// Board initial pieces generation
			SetBoardPieces();
			// The chess engine to calculate the bot moves
			chessEngine = new ChessEngine(this, parent is PuzzleGame);
			chessEngine.init(loadOpeningBook, trackBotStats, initAlphaBeta);
			chessEngine.difficulty = difficulty;
			premoves = new List<PremoveInf>();
		}

		public void OnDestroy()
		{
			if (chessEngine != null)
				chessEngine.OnDestroy();
		}

		public Chess2Square GetSquare(byte squareAsByte)
		{
			return GetSquare(new Vector2Int((squareAsByte >> 4) & 7, squareAsByte & 7));
		}

		public Chess2Square GetSquare(Vector2Int coordinate) => board.Get(coordinate.x, coordinate.y);

		public void Highlight(GameObject highlight, Chess2Square sq)
		{
			highlight.SetActive(true);
			highlight.transform.position = sq.transform.position;
		}

		public void UpdatePerspective(bool showBlackPerspectiveNew)
		{
			this.showBlackPerspective = showBlackPerspectiveNew;

			if (lastUpdatedPerspectiveWasBlack == showBlackPerspective)
				return;

			SetBoardPieces();
			lastUpdatedPerspectiveWasBlack = showBlackPerspective;
		}

		void GeneratePiece(Chess2Square casella, Chess2Piece.TipoPezzo tipoPezzo, Player player)
		{
			GameObject instance = Instantiate(poolPieces.cubePrefab, poolPieces.transform);
			instance.transform.position = casella.transform.position;
			casella.piece = instance.GetComponent<Chess2Piece>();
			casella.piece.square = casella;
			casella.piece.Initialize(tipoPezzo, player, casella, this);
			MyPlayers[0].instantiateMaterial.InstantiateMaterialByChess2Piece(casella.piece);
			if (showBlackPerspective ? player == Player.Blue : player == Player.Red)
				instance.transform.Rotate(0, 180, 0);
		}

		void HighlightSquares(List<Chess2Move> moves)
		{
			foreach (var move in moves)
			{
				if (move.to.piece == null)
					move.to.indicator = Instantiate(poolValidMoves.cubePrefab, move.to.transform.position, Quaternion.identity);
				else
					move.to.indicator = Instantiate(poolInvalidMoves.cubePrefab, move.to.transform.position, Quaternion.identity);
			}
		}

		void RemoveSquaresHighlight()
		{
			foreach (Chess2Square sq in board.AllCells.Select(c => c.cell))
				if (sq.indicator != null)
					Destroy(sq.indicator);
		}

		public void OnRelease(Tocco tocco)
		{
			HandleInput(tocco, InputType.Release);
		}

		public void OnDragBegin(Tocco tocco)
		{
			HandleInput(tocco, InputType.DragBegin);
		}

		public void OnDrag(Tocco tocco)
		{
			HandleInput(tocco, InputType.Drag);
		}

		public void OnTap(Tocco tocco)
		{
			HandleInput(tocco, InputType.Tap);
		}

		void UpdateDraggedPiecePosition(Vector3 touchPos)
		{
			if (pieceBeingDragged != null)
				pieceBeingDragged.transform.position = touchPos;
		}

		void HandleInput(Tocco tocco, InputType inputType)
		{
			if (inputType == InputType.Tap && !canTap)
				return;

			HandleInput(tocco.trackedPosition, inputType);
		}

		public GameObject GetFirstHighlightObj()
		{
			return playerMoveHighlight1;
		}

		public GameObject GetFirstHighlightObj(Chess2Piece piece)
		{
			if (piece == null)
				return playerMoveHighlight1;
			if (piece.player == Player.Red)
				return playerMoveHighlight1;
			return opponentMoveHighlight1;
		}

		public GameObject GetSecondHighlightObj()
		{
			return playerMoveHighlight2;
		}

		public GameObject GetSecondHighlightObj(Chess2Piece piece)
		{
			if (piece == null)
				return playerMoveHighlight2;
			if (piece.player == Player.Red)
				return playerMoveHighlight2;
			return opponentMoveHighlight2;
		}

		void HandleInput(Vector3 touchWorldPos, InputType inputType, bool wasPremoved=false)
		{
			if (someoneIsMoving)
				return;

			Vector2Int touchedCoordinate = new Vector2Int(Mathf.FloorToInt(touchWorldPos.x + 0.5f), Mathf.FloorToInt(touchWorldPos.y + 0.5f));
			if (IsCoordinateOutsideBoard(touchedCoordinate))
			{
				if (inputType == InputType.Release)
				{
					DeselectPiece();
					RemoveSquaresHighlight();
					pieceBeingDragged = null;
					inDrag = false;
				}
				return;
			}

			Chess2Square touchedSq = GetSquare(touchedCoordinate);
			if (inputType == InputType.Release)
			{
				if (inDrag && pieceBeingDragged != null)
				{
					UpdateDraggedPiecePosition(pieceBeingDragged.square.transform.position);
					pieceBeingDragged = null;
					inDrag = false;
				}

				RemoveSquaresHighlight();

				if (selectedPiece != null && possibleMoves.Any((m) => m.to == touchedSq))
				{
					if (playTremolo)
						audioTremolo.Pause();

					MakeMove(selectedPiece.square, touchedSq);
					// In pvp the turn changes when the game receives the move from the network
					// In bot/local pvp games this has to be called here
					if (!isPvp && parent is PuzzleGame)
						(parent as PuzzleGame).FatteUnaMossa(this);
					else if (!isPvp)
						parent.ChangeTurn();
				}
				else
				{
					SelectPieceOnSquare(touchedSq);
				}
			}
			else if (inputType == InputType.DragBegin)
			{
				RemoveSquaresHighlight();
				SelectPieceOnSquare(touchedSq);
				if (selectedPiece != null && selectedPiece.square == touchedSq)
				{
					pieceBeingDragged = selectedPiece;
					inDrag = true;
				}
			}
			else if (inputType == InputType.Drag)
			{
				if (inDrag)
					UpdateDraggedPiecePosition(new Vector3(touchWorldPos.x, touchWorldPos.y, touchWorldPos.z));
			}
			else if (inputType == InputType.Tap)
			{
				RemoveSquaresHighlight();
				SelectPieceOnSquare(touchedSq);
			}
		}

		public void DeselectPiece()
		{
			if (selectedPiece != null)
			{
				if (inDrag)
				{
					selectedPiece.transform.localPosition = selectedPiece.square.transform.localPosition;
				}
				if (SoundManager.Instance)
					SoundManager.Instance.PlaySound(this.suonoSelezionato, SoundManager.SoundType.SFX, .6f);
				selectedPiece.isSelected = false;
				possibleMoves.Clear();
				this.selectedPiece = null;
			}
		}

		bool SelectPieceOnSquare(Chess2Square square)
		{
			inDrag = false;
			if (square != null && square.piece != null && square.piece.player == parent.getPlayer() && selectedPiece != square.piece)
			{
				DeselectPiece();

				possibleMoves = square.piece.GetMoves();
				selectedPiece = square.piece;
				selectedPiece.isSelected = true;
				if (SoundManager.Instance)
					SoundManager.Instance.PlaySound(this.suonoSelezionato, SoundManager.SoundType.SFX, .6f, null, UnityEngine.Random.Range(.9f, 1.1f));
				HighlightSquares(possibleMoves);
				return true;
			}
			else
			{
				HighlightSquares(possibleMoves);
			}
			return false;
		}

		public bool IsCoordinateOutsideBoard(Vector2Int pos) => !board.IsValid(pos);

		public Chess2Square GetSquareOfKing(Player player)
		{
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
				if (square.piece != null && square.piece.player == player && square.piece.tipoPezzo == Chess2Piece.TipoPezzo.Re)
					return square;
			return null;
		}

		public Sprite GetSprite(int index) => spritePezzi[index];

		public void SetBoardPieces()
		{
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
				if (square.piece != null)
				{
					Destroy(square.piece.gameObject);
					square.piece = null;
				}

			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 0) : new Vector2Int(7, 7)), Chess2Piece.TipoPezzo.Torre, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 1) : new Vector2Int(7, 6)), Chess2Piece.TipoPezzo.Cavallo, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 2) : new Vector2Int(7, 5)), Chess2Piece.TipoPezzo.Alfiere, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 3) : new Vector2Int(7, 4)), Chess2Piece.TipoPezzo.Regina, Player.Red);
			if (showBlackPerspective)
				GeneratePiece(GetSquare(new Vector2Int(0, 4)), Chess2Piece.TipoPezzo.Re, Player.Red);
			else
				GeneratePiece(GetSquare(new Vector2Int(7, 3)), Chess2Piece.TipoPezzo.Re, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 5) : new Vector2Int(7, 2)), Chess2Piece.TipoPezzo.Alfiere, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 6) : new Vector2Int(7, 1)), Chess2Piece.TipoPezzo.Cavallo, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 7) : new Vector2Int(7, 0)), Chess2Piece.TipoPezzo.Torre, Player.Red);

			// Blue side pieces
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 0) : new Vector2Int(0, 7)), Chess2Piece.TipoPezzo.Torre, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 1) : new Vector2Int(0, 6)), Chess2Piece.TipoPezzo.Cavallo, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 2) : new Vector2Int(0, 5)), Chess2Piece.TipoPezzo.Alfiere, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 3) : new Vector2Int(0, 4)), Chess2Piece.TipoPezzo.Regina, Player.Blue);
			if (showBlackPerspective)
				GeneratePiece(GetSquare(new Vector2Int(7, 4)), Chess2Piece.TipoPezzo.Re, Player.Blue);
			else
				GeneratePiece(GetSquare(new Vector2Int(0, 3)), Chess2Piece.TipoPezzo.Re, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 5) : new Vector2Int(0, 2)), Chess2Piece.TipoPezzo.Alfiere, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 6) : new Vector2Int(0, 1)), Chess2Piece.TipoPezzo.Cavallo, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 7) : new Vector2Int(0, 0)), Chess2Piece.TipoPezzo.Torre, Player.Blue);

			// Red side pawns
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 0) : new Vector2Int(6, 7)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 1) : new Vector2Int(6, 6)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 2) : new Vector2Int(6, 5)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 3) : new Vector2Int(6, 4)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 4) : new Vector2Int(6, 3)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 5) : new Vector2Int(6, 2)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 6) : new Vector2Int(6, 1)), Chess2Piece.TipoPezzo.Pedone, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 7) : new Vector2Int(6, 0)), Chess2Piece.TipoPezzo.Pedone, Player.Red);

			// Blue side pawns
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 0) : new Vector2Int(1, 7)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 1) : new Vector2Int(1, 6)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 2) : new Vector2Int(1, 5)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 3) : new Vector2Int(1, 4)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 4) : new Vector2Int(1, 3)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 5) : new Vector2Int(1, 2)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 6) : new Vector2Int(1, 1)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 7) : new Vector2Int(1, 0)), Chess2Piece.TipoPezzo.Pedone, Player.Blue);
		}

		public void HighlightSquare(Vector2Int sq, GameObject highlight, bool bulgePiece=false)
		{
			if (sq.x == -1 || sq.y == -1)
				return;

			Chess2Square square = GetSquare(sq);
			Highlight(highlight, square);

			if (bulgePiece && square.piece != null)
				square.piece.transform.DOPunchScale(Vector3.one * .2f, square.piece.squishTime, 1);
		}

		public void MakeCPUMove(float handicap)
		{
			someoneIsMoving = true;
			Action makeMove = () =>
			{
				Chess2Move? nextMov = chessEngine.chooseMove(out _, out _);
				if (Random.Range(0, 100) < handicap)
				{
					List<Chess2Move> moves = new List<Chess2Move>();
					foreach (Chess2Piece piece in GetPiecesOfPlayer(parent.getPlayer()))
						moves.AddRange(piece.GetMoves());
					if (moves.Count > 0)
						nextMov = moves[Random.Range(0, moves.Count)];
				}

				someoneIsMoving = false;
				if (nextMov == null)
					return;

				Chess2Move move = nextMov.Value;
				MakeMove(move.from, move.to);
				HighlightSquare(move.from.coordinate, opponentMoveHighlight1, true);
				HighlightSquare(move.to.coordinate, opponentMoveHighlight2, true);
				if (parent is PuzzleGame)
					(parent as PuzzleGame).FatteUnaMossa(this);
				else
					parent.ChangeTurn();
			};

			DG.Tweening.DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() =>
			{
				if (this == null || gameObject == null || gameObject.activeInHierarchy == false)
				{
					return;
				}
				makeMove();
			});
		}

		public void ResetHighlights()
		{
			opponentMoveHighlight1.SetActive(false);
			opponentMoveHighlight2.SetActive(false);
			playerMoveHighlight1.SetActive(false);
			playerMoveHighlight2.SetActive(false);
			if (hintHighlight != null)
				hintHighlight.SetActive(false);
		}

		public List<Chess2Piece> GetPiecesOfPlayer(Player player)
		{
			List<Chess2Piece> pieces = new List<Chess2Piece>();
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
				if (square.piece != null && square.piece.player == player)
					pieces.Add(square.piece);
			return pieces;
		}

		public void MakeMove(Chess2Square fromSquare, Chess2Square toSquare)
		{
			Chess2Piece selectedPiece = fromSquare.piece;

			promotePieceBeforeNextTurn = null;
			if (selectedPiece.tipoPezzo == Chess2Piece.TipoPezzo.Pedone && (toSquare.coordinate.x == 0 || toSquare.coordinate.x == 7))
			{
				promotePieceBeforeNextTurn = () => parent.AskForPromotion(toSquare.piece, this);
			}

			DeselectPiece();
			// The engine's board takes the move first; castling's rook and a pawn taken en passant come back as its events.
			chessEngine.MakeUserMove(fromSquare, toSquare);
			MyPlayers[selectedPiece.player == Player.Red ? 0 : 1].piece = selectedPiece;

			if (toSquare.piece != null)
				CapturePiece(toSquare);
			else if (SoundManager.Instance && suonoMosso != null && suonoMosso.Length > 0)
				SoundManager.Instance.PlaySound(suonoMosso[Random.Range(0, suonoMosso.Length)], SoundManager.SoundType.SFX, .6f);

			toSquare.piece = fromSquare.piece;
			fromSquare.piece = null;
			toSquare.piece.square = toSquare;
			toSquare.piece.MoveInstant();

			lastMoveFrom = fromSquare.coordinate;
			lastMoveTo = toSquare.coordinate;

			if (promotePieceBeforeNextTurn != null)
				promotePieceBeforeNextTurn();
		}

		void DoDie(Chess2Piece piece)
		{
			if (SoundManager.Instance)
				SoundManager.Instance.PlaySound(this.suonoMangiato, SoundManager.SoundType.SFX, .6f);

			piece.transform.DOScale(0f, piece.squishTime).OnComplete(() => Destroy(piece.gameObject));
		}

		public void CapturePiece(Chess2Square square)
		{
			DoDie(square.piece);
			square.piece = null;
		}

		public void PromotePiece(Chess2Square square)
		{
			square.piece.transform.DOPunchScale(UnityEngine.Vector3.one, square.piece.squishTime * 2, 1);
			square.piece.ChangeType(Chess2Piece.TipoPezzo.Regina);
			if (SoundManager.Instance)
				SoundManager.Instance.PlaySound(this.suonoPromosso, SoundManager.SoundType.SFX, .6f);

			promotePieceBeforeNextTurn = null;
		}

		public bool IsInCheck { set => isInCheck = value; }

		public VFX _vfx { get; private set; }
		public ChessPlayerPieces[] MyPlayers { get; private set; }
		public PieceLook instantiateq { get; private set; }
		[field: SerializeField] public bool blackTextureMode { get; set; }
		[field: SerializeField] public bool whiteTextureMode { get; set; }
		public int OrderInLayerLast { get; set; }
		internal Player[] isEnd;
		public Player[] IsEnd { set => isEnd = value; }

		/// <summary>
		/// After a move the engine made by itself: every piece learns its square and stands on it.
		/// </summary>
		public void CollecteWhiteBlackControl()
		{
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
				if (square.piece != null)
				{
					square.piece.square = square;
					square.piece.MoveInstant();
				}
		}

		/// <summary>
		/// The pieces turn round to face the other side.
		/// </summary>
		public void boardFlip()
		{
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
				if (square.piece != null)
					square.piece.transform.Rotate(0, 0, 180);
		}

		/// <summary>
		/// The pieces rebuilt from the engine's board, as after a load.
		/// </summary>
		public void InitializeFromState()
		{
			foreach (Chess2Square square in board.AllCells.Select(c => c.cell))
			{
				if (square.piece != null)
					Destroy(square.piece.gameObject);
				square.piece = null;
				int piece = chessEngine.board[square.coordinate.x, square.coordinate.y];
				if (piece != 0)
					GeneratePiece(square, (Chess2Piece.TipoPezzo) (Math.Abs(piece) - 1), piece > 0 ? Player.Blue : Player.Red);
			}
			lastMoveFrom = chessEngine.board.lastMove.from;
			lastMoveTo = chessEngine.board.lastMove.to;
			// Until a side moves, its king stands for the piece it moved last.
			MyPlayers[0].piece = GetSquareOfKing(Player.Red)?.piece;
			MyPlayers[1].piece = GetSquareOfKing(Player.Blue)?.piece;
		}

		/// <summary>
		/// Replays the engine's last move from the square: the pieces rebuilt from the engine's board, the piece
		/// that moved set back on the square and sent to its place; then the callback gets it.
		/// </summary>
		public void MakePlayerMoveWithAnimation(Chess2Square from, Action<Chess2Piece> animationEnded)
		{
			InitializeFromState();
			Chess2Square to = GetSquare(chessEngine.board.lastMove.to);
			Chess2Piece piece = to.piece;
			if (piece == null)
				return;
			piece.transform.position = from.transform.position;
			piece.transform.DOMove(to.transform.position, piece.squishTime).OnComplete(() => animationEnded(piece));
		}

		public Color GetPieceColor(Player player) => player == Player.Red ? redPieceColor : bluePieceColor;
	}
}

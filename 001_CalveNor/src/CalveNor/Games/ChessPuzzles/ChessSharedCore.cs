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

		[ReadOnly] public Chess2Piece selectedPiece;
		[ReadOnly] public bool showBlackPerspective, lastUpdatedPerspectiveWasBlack;
		[ReadOnly] internal bool isInCheck;
		List<Chess2Piece> movingPieces;
		bool canTap { get; set; } = false;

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

			// Clears the board variable
			board = new Grid2D<Chess2Square>();

			isInCheck = false;

			// Used to show possible moves
			possibleMoves = new List<Chess2Move>();

			// Used for the current selection
			selectedPiece = null;

			// Used for when a piece pauses before moving to the destination place
			movingPieces = new List<Chess2Piece>();
			showBlackPerspective = true;
			lastUpdatedPerspectiveWasBlack = true;
			// Board initial pieces generation
			SetBoardPieces();
			// The chess engine to calculate the bot moves
			chessEngine = new ChessEngine(this, parent is PuzzleGame);
			chessEngine.init(loadOpeningBook, trackBotStats, initAlphaBeta);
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

		public Chess2Square GetSquare(Vector2Int coordinate) => board.GetCell(coordinate.x, coordinate.y);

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
			GameObject instance = Instantiate(poolPieces.cubePrefab);
			instance.transform.position = casella.transform.position;
			casella.occupante = instance.GetComponent<Chess2Piece>();
			casella.occupante.square = casella;
			casella.occupante.Create(tipoPezzo, player);
			if (showBlackPerspective ? player == Player.Blue : player == Player.Red)
				instance.transform.Rotate(0, 180, 0);
		}

		void HighlightSquares(List<Chess2Move> moves)
		{
			foreach (var move in moves)
			{
				if (move.to.occupante == null)
					move.to.indicator = Instantiate(poolValidMoves.cubePrefab, move.to.transform.position, Quaternion.identity);
				else
					move.to.indicator = Instantiate(poolInvalidMoves.cubePrefab, move.to.transform.position, Quaternion.identity);
			}
		}

		void RemoveSquaresHighlight()
		{
			foreach (Chess2Square sq in board.IntIterConstBoard)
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

			HandleInput(tocco.worldPosition, inputType);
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
					if (!isPvp)
						(parent as PuzzleGame).FatteUnaMossa(this);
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
			if (square != null && square.occupante != null && square.occupante.player == parent.GetActivePlayer() && selectedPiece != square.occupante)
			{
				DeselectPiece();

				possibleMoves = square.occupante.GetMoves();
				selectedPiece = square.occupante;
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

		public bool IsCoordinateOutsideBoard(Vector2Int pos) => board.IsCoordinateOutsideBoard(pos);

		public Chess2Square GetSquareOfKing(Player player)
		{
			foreach (Chess2Square square in board.IntIterConstBoard)
				if (square.occupante != null && square.occupante.player == player && square.occupante.type == Chess2Piece.TipoPezzo.RE)
					return square;
			return null;
		}

		public Sprite GetSprite(int index) => spritePezzi[index];

		public void SetBoardPieces()
		{
			foreach (Chess2Square square in board.IntIterConstBoard)
				if (square.occupante != null)
				{
					Destroy(square.occupante.gameObject);
					square.occupante = null;
				}

			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 0) : new Vector2Int(7, 7)), Chess2Piece.TipoPezzo.TORRE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 1) : new Vector2Int(7, 6)), Chess2Piece.TipoPezzo.ALFIERE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 2) : new Vector2Int(7, 5)), Chess2Piece.TipoPezzo.CAVALLO, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 3) : new Vector2Int(7, 4)), Chess2Piece.TipoPezzo.REGINA, Player.Red);
			if (showBlackPerspective)
				GeneratePiece(GetSquare(new Vector2Int(0, 4)), Chess2Piece.TipoPezzo.RE, Player.Red);
			else
				GeneratePiece(GetSquare(new Vector2Int(7, 3)), Chess2Piece.TipoPezzo.RE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 5) : new Vector2Int(7, 2)), Chess2Piece.TipoPezzo.CAVALLO, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 6) : new Vector2Int(7, 1)), Chess2Piece.TipoPezzo.ALFIERE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(0, 7) : new Vector2Int(7, 0)), Chess2Piece.TipoPezzo.TORRE, Player.Red);

			// Blue side pieces
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 0) : new Vector2Int(0, 7)), Chess2Piece.TipoPezzo.TORRE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 1) : new Vector2Int(0, 6)), Chess2Piece.TipoPezzo.ALFIERE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 2) : new Vector2Int(0, 5)), Chess2Piece.TipoPezzo.CAVALLO, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 3) : new Vector2Int(0, 4)), Chess2Piece.TipoPezzo.REGINA, Player.Blue);
			if (showBlackPerspective)
				GeneratePiece(GetSquare(new Vector2Int(7, 4)), Chess2Piece.TipoPezzo.RE, Player.Blue);
			else
				GeneratePiece(GetSquare(new Vector2Int(0, 3)), Chess2Piece.TipoPezzo.RE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 5) : new Vector2Int(0, 2)), Chess2Piece.TipoPezzo.CAVALLO, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 6) : new Vector2Int(0, 1)), Chess2Piece.TipoPezzo.ALFIERE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(7, 7) : new Vector2Int(0, 0)), Chess2Piece.TipoPezzo.TORRE, Player.Blue);

			// Red side pawns
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 0) : new Vector2Int(6, 7)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 1) : new Vector2Int(6, 6)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 2) : new Vector2Int(6, 5)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 3) : new Vector2Int(6, 4)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 4) : new Vector2Int(6, 3)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 5) : new Vector2Int(6, 2)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 6) : new Vector2Int(6, 1)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(1, 7) : new Vector2Int(6, 0)), Chess2Piece.TipoPezzo.PEDONE, Player.Red);

			// Blue side pawns
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 0) : new Vector2Int(1, 7)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 1) : new Vector2Int(1, 6)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 2) : new Vector2Int(1, 5)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 3) : new Vector2Int(1, 4)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 4) : new Vector2Int(1, 3)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 5) : new Vector2Int(1, 2)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 6) : new Vector2Int(1, 1)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
			GeneratePiece(GetSquare(showBlackPerspective ? new Vector2Int(6, 7) : new Vector2Int(1, 0)), Chess2Piece.TipoPezzo.PEDONE, Player.Blue);
		}

		public void HighlightSquare(Vector2Int sq, GameObject highlight, bool bulgePiece=false)
		{
			if (sq.x == -1 || sq.y == -1)
				return;

			Chess2Square square = GetSquare(sq);
			Highlight(highlight, square);

			if (bulgePiece && square.occupante != null)
				square.occupante.transform.DOPunchScale(Vector3.one * .2f, square.occupante.squishTime, 1);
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
					foreach (Chess2Piece piece in GetPiecesOfPlayer(parent.GetActivePlayer()))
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
				(parent as PuzzleGame).FatteUnaMossa(this);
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
			foreach (Chess2Square square in board.IntIterConstBoard)
				if (square.occupante != null && square.occupante.player == player)
					pieces.Add(square.occupante);
			return pieces;
		}

		public void MakeMove(Chess2Square fromSquare, Chess2Square toSquare)
		{
			Chess2Piece selectedPiece = fromSquare.occupante;

			promotePieceBeforeNextTurn = null;
			if (selectedPiece.type == Chess2Piece.TipoPezzo.PEDONE && (toSquare.coordinate.x == 0 || toSquare.coordinate.x == 7))
			{
				promotePieceBeforeNextTurn = () => parent.AskForPromotion(toSquare.occupante, this);
			}

			DeselectPiece();

			if (toSquare.occupante != null)
				CapturePiece(toSquare);
			else if (SoundManager.Instance && suonoMosso != null && suonoMosso.Length > 0)
				SoundManager.Instance.PlaySound(suonoMosso[Random.Range(0, suonoMosso.Length)], SoundManager.SoundType.SFX, .6f);

			toSquare.occupante = fromSquare.occupante;
			fromSquare.occupante = null;
			toSquare.occupante.square = toSquare;
			toSquare.occupante.MoveInstant();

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
			DoDie(square.occupante);
			square.occupante = null;
		}

		public void PromotePiece(Chess2Square square)
		{
			square.occupante.transform.DOPunchScale(UnityEngine.Vector3.one, square.occupante.squishTime * 2, 1);
			square.occupante.ChangeType(Chess2Piece.TipoPezzo.REGINA);
			if (SoundManager.Instance)
				SoundManager.Instance.PlaySound(this.suonoPromosso, SoundManager.SoundType.SFX, .6f);

			promotePieceBeforeNextTurn = null;
		}

		public bool IsInCheck { set => isInCheck = value; }

		public Color GetPieceColor(Player player) => player == Player.Red ? redPieceColor : bluePieceColor;
	}
}

/*
 * Builds the chess prefab in code. Build sets the controller's rules and timings, adds its camera,
 * and builds the board through Board, the undo button and an inactive game-over popup. Board puts
 * the ChessSharedCore and a single-touch Touchable on one object and routes tap, release, drag
 * start and drag to the core's handlers. It also gives the core its square transforms, object
 * pools, sprites, highlights and sounds. Piece and Marker make the templates the pools receive.
 */
using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Chess2;
using TMPro;
using UnityEngine;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The chess prefab, Games/chess2: the controller, its camera, the board (chess2/Board: the ChessSharedCore under a
	/// touch area) with its 64 squares one unit apart, named as in chess (Board/Squares/e2: row 0 is rank 8 at y 0,
	/// file a at x 0), the undo button (chess2/Undo) and the game-over popup (chess2/GameOver).
	/// </summary>
	static class Chess2
	{
		/// <summary>
		/// Builders.RegisterAll calls this once, by reflection.
		/// </summary>
		static void Register()
		{
			Resources.AddPrefab("Games/chess2", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("chess2");
			root.AddComponent<AtmosRef>();
			ControllerChess2 controller = root.AddComponent<ControllerChess2>();
			controller.scoreToWin = 1;
			controller.differenceOfScoreForExtremeDifficulty = 3;
			controller.minimumCPUThinkTimeMs = 500;
			// The squares' centres run from 0 to 7 on each axis, so 3.5 centres the camera on the
			// board.
			controller.telecamera = Make.LocalChild(root, "Camera", new Vector3(3.5f, 3.5f, -10f)).AddComponent<Camera>();
			controller.telecamera.orthographic = true;
			Set(controller, "chessCore", Board(root, controller.telecamera));
			Set(controller, "undoButton", UndoButton(root, controller));
			Set(controller, "undoSound", Clip("chess_undo"));

			// The popup is centred on the board and starts inactive.
			GameObject gameOver = Make.LocalChild(root, "GameOver", new Vector3(3.5f, 3.5f));
			gameOver.AddComponent<Canvas>();
			Text("Text", gameOver.transform, "");
			Button("Home", gameOver.transform, controller, "GameOverHomePressed");
			gameOver.SetActive(false);
			controller.gameOverPopup = gameOver;
			return root;
		}

		// The board: squares, pieces from their prefab, move indicators, highlights, sounds, and the touches on it.
		internal static ChessSharedCore Board(GameObject root, Camera camera)
		{
			GameObject board = Make.LocalChild(root, "Board", Vector3.zero);
			// An 8 x 8 area offset by 3.5 spans -0.5 to 7.5 on each axis, the outer edges of
			// squares centred at 0 to 7.
			BoxCollider2D area = board.AddComponent<BoxCollider2D>();
			area.size = new Vector2(8f, 8f);
			area.offset = new Vector2(3.5f, 3.5f);
			board.AddComponent<VFX>();
			ChessSharedCore core = board.AddComponent<ChessSharedCore>();
			Touchable touchable = board.AddComponent<Touchable>();
			touchable.telecamera = camera;
			touchable.raycastLength = 1000f;
			touchable.layerMask = ~0;
			touchable.canPassThroughUI = true;
			touchable.maximumTouchesAllowed = 1;
			// One touch at a time, both overall and on this board.
			touchable.maximumTouchesAllowedOnThisTouchable = 1;
			// A fifth of a square: the board is 8 units of a 1920 pixel screen.
			touchable.dragDistanceThreshold = 0.0001f;
			touchable.tapTimeThreshold = 0.5f;
			touchable.longPressTimeThreshold = 0.6f;
			// The events are made here so that listeners can be added to them.
			touchable.eventiTocco = new EventiTocco { onTap = new EventoTocco(), onRelease = new EventoTocco(), onBeginDrag = new EventoTocco(), onDrag = new EventoTocco() };
			touchable.eventiTocco.onTap.AddPersistentListener(core, "OnTap");
			touchable.eventiTocco.onRelease.AddPersistentListener(core, "OnRelease");
			touchable.eventiTocco.onBeginDrag.AddPersistentListener(core, "OnDragBegin");
			touchable.eventiTocco.onDrag.AddPersistentListener(core, "OnDrag");

			GameObject squares = Make.LocalChild(board, "Squares", Vector3.zero);
			for (int i = 0; i < 64; i++)
				Make.LocalChild(squares, "" + (char) ('a' + i % 8) + (8 - i / 8), new Vector3(i / 8, i % 8));
			core.squares = squares.transform;

			// Each pool gets a template that is not parented under the board. The capture marker's
			// pool goes to poolInvalidMoves.
			core.poolPieces = Pool(board, "Pieces", Piece());
			core.poolValidMoves = Pool(board, "ValidMoves", Marker("ValidMove"));
			core.poolInvalidMoves = Pool(board, "CaptureMoves", Marker("CaptureMove"));
			// Six sprites, from pawn at index 0 to king at 5.
			core.spritePezzi = new[] { Sprite("chess_pawn"), Sprite("chess_rook"), Sprite("chess_knight"), Sprite("chess_bishop"), Sprite("chess_queen"), Sprite("chess_king") };
			core.avvertimentoScacco = Make.LocalChild(board, "CheckWarning", Vector3.zero).AddComponent<ParticleSystem>();
			core.opponentMoveHighlight1 = Highlight(board, "OpponentMove1");
			core.opponentMoveHighlight2 = Highlight(board, "OpponentMove2");
			core.playerMoveHighlight1 = Highlight(board, "PlayerMove1");
			core.playerMoveHighlight2 = Highlight(board, "PlayerMove2");
			core.hintHighlight = Highlight(board, "Hint");
			core.audioTremolo = board.AddComponent<AudioSource>();
			core.suonoSelezionato = Clip("chess_select");
			core.suonoPromosso = Clip("chess_promote");
			core.suonoMangiato = Clip("chess_capture");
			// The move sound is a one-element array.
			core.suonoMosso = new[] { Clip("chess_move") };
			core.redPieceColor = new Color(0.85f, 0.2f, 0.2f);
			core.bluePieceColor = new Color(0.2f, 0.4f, 0.9f);
			return core;
		}

		/// <summary>
		/// The piece template, with a shadow renderer as its child and a squishTime of 0.2 seconds.
		/// </summary>
		static GameObject Piece()
		{
			GameObject piece = new GameObject("Chess2Piece");
			Chess2Piece component = piece.AddComponent<Chess2Piece>();
			component.spriteRenderer = piece.AddComponent<SpriteRenderer>();
			GameObject shadow = new GameObject("Shadow");
			// false keeps the shadow's local position at zero under the piece rather than keeping
			// its world spot.
			shadow.transform.SetParent(piece.transform, false);
			component.spriteRendererOmbra = shadow.AddComponent<SpriteRenderer>();
			component.squishTime = 0.2f;
			return piece;
		}

		static GameObject Marker(string name)
		{
			GameObject marker = new GameObject(name);
			marker.AddComponent<SpriteRenderer>().sprite = Sprite("chess_" + name);
			return marker;
		}

		static PoolSystem Pool(GameObject parent, string name, GameObject prefab)
		{
			PoolSystem pool = Make.LocalChild(parent, name, Vector3.zero).AddComponent<PoolSystem>();
			pool.prefab = prefab;
			return pool;
		}

		static GameObject Highlight(GameObject parent, string name)
		{
			GameObject highlight = Make.LocalChild(parent, name, Vector3.zero);
			highlight.AddComponent<SpriteRenderer>().sprite = Sprite("chess_highlight");
			highlight.SetActive(false);
			return highlight;
		}

		// The undo button: its number of undos left; a tap asks the controller for an undo.
		static PowerButton UndoButton(GameObject root, ControllerChess2 controller)
		{
			// Centred under the board: the bottom squares' edge is at -0.5, one unit above the
			// button's centre at -1.5.
			GameObject undo = Make.LocalChild(root, "Undo", new Vector3(3.5f, -1.5f));
			undo.AddComponent<Canvas>();
			PowerButton button = undo.AddComponent<PowerButton>();
			button.button = undo.AddComponent<JButton>();
			// The tap event is made before the controller's listener is added to it.
			button.button.callback.onTap.evento = new UnityEngine.Events.UnityEvent();
			button.button.callback.onTap.evento.AddPersistentListener(controller, "OnUndoButtonClicked");
			button.button.Activate(true);
			button.button.ActivateInteraction();
			button.numberValue = Make.LocalChild(undo, "Number", Vector3.zero).AddComponent<TextMeshProUGUI>();
			button.label = Make.LocalChild(undo, "Label", Vector3.zero).AddComponent<TextMeshProUGUI>();
			button.label.text = "Undo";
			button.add = Make.LocalChild(undo, "Add", Vector3.zero);
			button.addNoVideo = Make.LocalChild(undo, "AddNoVideo", Vector3.zero);
			// Of the two add objects, only the no-video one starts inactive.
			button.addNoVideo.SetActive(false);
			button.value = Make.LocalChild(undo, "Value", Vector3.zero);
			button.inactive = Make.LocalChild(undo, "Inactive", Vector3.zero);
			Set(button, "powerIncreaseAnimation", Make.LocalChild(undo, "IncreaseAnimation", Vector3.zero));
			Set(button, "processing", Make.LocalChild(undo, "Processing", Vector3.zero).AddComponent<JTransition>());
			return button;
		}

		/// <summary>
		/// 4410 mono samples at 44100 Hz make a tenth of a second; false means the clip is not
		/// streamed.
		/// </summary>
		static AudioClip Clip(string name)
		{
			return AudioClip.Create(name, 4410, 1, 44100, false);
		}
	}
}

/*
 * Builds the Block Puzzle prefab in code. Build fills the controller's fields with the camera, the
 * board parent and the slot template. It also gives it the piece shapes read from the blockpuzzle
 * text asset and one layout of blocked slots per difficulty. The three tray spots, the streak text
 * and the game-over panel follow. Slot makes the template the controller's tile field receives: a
 * square with a hidden tile child.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.BlockPuzzle;
using UnityEngine;
using static CalveNor.Scenes.Make;
using Grid = CalveNor.TwoPlayers.BlockPuzzle.Grid;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Block Puzzle prefab, Games/blockPuzzle: the controller, the board's parent (BlockPuzzle/Board, where the
	/// 8x8 slots "row_column" are made, 110 pixels apart), the tray spots where pieces "1".."3" are dealt, the pieces'
	/// shapes, the blocked slots per difficulty, the streak text and the game-over panel. Positions are screen pixels.
	/// </summary>
	static class BlockPuzzle
	{
		/// <summary>
		/// Builders.RegisterAll finds this by reflection and runs it once.
		/// </summary>
		static void Register()
		{
			Resources.AddPrefab("Games/blockPuzzle", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("BlockPuzzle");
			BlockPuzzleController controller = root.AddComponent<BlockPuzzleController>();
			Camera cam = Make.LocalChild(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			cam.orthographic = true;
			cam.tag = "MainCamera";
			controller.myCamera = cam;
			GameObject board = Make.LocalChild(root, "Board", new Vector3(540f, 1060f));
			// The alias at the top makes plain Grid the game's type, so Unity's grid component
			// needs its full name here.
			board.AddComponent<UnityEngine.Grid>();
			board.AddComponent<Board>();
			controller.gridParent = board.transform;
			controller.tile = PlayerLoop.BuildPrefab(Slot);
			// color1 equals the slot's original colour; color2 is 0.05 lighter in each channel.
			controller.color1 = new Color(0.2f, 0.2f, 0.3f);
			controller.color2 = new Color(0.25f, 0.25f, 0.35f);
			controller.gridDistance = 10f;
			controller.maxScale = 10f;
			controller.margin = 40f;
			controller.frame = Make.LocalChild(root, "Frame", Vector3.zero);
			controller.frame.AddComponent<SpriteRenderer>();

			// One piece a line: its cells "x,y"; the first third easy, then medium, then hard.
			string[] shapes = Resources.Load<TextAsset>("blockpuzzle").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
			Set(controller, "pieces", shapes.Select((shape, i) => new PieceInfo
			{
				shape = shape.Split(' ').Select(p => new Vector2Int(int.Parse(p.Split(',')[0]), int.Parse(p.Split(',')[1]))).ToList(),
				difficulty = (Difficulty)(i * 3 / shapes.Length),
				color = Color.HSVToRGB(i / (float)shapes.Length, 0.7f, 1f),
			}).ToList());
			// Medium blocks the opposite corners (0,7) and (7,0) of the 8 x 8 grid. Hard adds
			// (3,4) and (4,3), two of the four central slots.
			Set(controller, "grids", new List<Grid>
			{
				new Grid { difficulty = Difficulty.Easy, configuration = new List<Vector2Int>() },
				new Grid { difficulty = Difficulty.Medium, configuration = new List<Vector2Int> { new Vector2Int(0, 7), new Vector2Int(7, 0) } },
				new Grid { difficulty = Difficulty.Hard, configuration = new List<Vector2Int> { new Vector2Int(0, 7), new Vector2Int(7, 0), new Vector2Int(3, 4), new Vector2Int(4, 3) } },
			});
			Set(controller, "pieceTilePrefab", PlayerLoop.BuildPrefab(() => new GameObject("Tile", typeof(SpriteRenderer))));
			// The tray spots sit 340 pixels apart, symmetric about the centre x 540.
			Set(controller, "left", Make.LocalChild(root, "Left", new Vector3(200f, 350f)).transform);
			Set(controller, "middle", Make.LocalChild(root, "Middle", new Vector3(540f, 350f)).transform);
			Set(controller, "right", Make.LocalChild(root, "Right", new Vector3(880f, 350f)).transform);
			// The frame's top and bottom, 1550 and 570, average to 1060, the board's height.
			Set(controller, "frameTop", Make.LocalChild(root, "FrameTop", new Vector3(540f, 1550f)).transform);
			Set(controller, "frameBottom", Make.LocalChild(root, "FrameBottom", new Vector3(540f, 570f)).transform);
			controller.spawnDuration = 0.3f;
			controller.spawnCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			controller.delayBeforeAnimation = 0.05f;
			controller.delayBetweenPops = 0.03f;
			controller.durationBeforeFadeOut = 0.5f;
			controller.uiFadeOutDuration = 0.3f;

			controller.streakObject = Make.LocalChild(root, "Streak", Vector3.zero);
			controller.streakText = Text("Text", controller.streakObject.transform, "");
			controller.streakText.gameObject.SetActive(false);
			// There are four streak sizes and three streak colours.
			controller.streakSizes = new[] { 60f, 70f, 80f, 90f };
			controller.streakColors = new[] { Color.yellow, new Color(1f, 0.6f, 0f), Color.red };
			controller.comboColor = Color.cyan;
			controller.streakScaleDuration = 0.2f;
			controller.streakStayDuration = 0.3f;
			controller.streakFadeDuration = 0.2f;
			controller.streakScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			// A composite format string: its {0} takes one value, so 3 reads Streak x3.
			controller.streakString = "Streak x{0}";
			controller.comboString = "Combo!";

			// The score text is made under the panel before the panel is turned off, so it starts
			// hidden with it.
			controller.gameOver = Ui("GameOver", root.transform);
			controller.scoreText = Text("Score", controller.gameOver.transform, "");
			controller.gameOver.SetActive(false);
			// Each name is also the controller field it fills. Every clip is 4410 mono samples at
			// 44100 Hz, a tenth of a second.
			foreach (string clip in new[] { "pickPieceSound", "dropPieceSound", "returnPieceSound", "normalScoreSound", "comboScoreSound", "streakScoreSound", "gameOverSound" })
				Set(controller, clip, AudioClip.Create(clip, 4410, 1, 44100, false));
			return root;
		}

		// A slot: its square, and the block (a tile) it shows while occupied.
		static GameObject Slot()
		{
			GameObject go = new GameObject("Slot");
			Slot slot = go.AddComponent<Slot>();
			slot.spriteRenderer = go.AddComponent<SpriteRenderer>();
			go.AddComponent<BoxCollider2D>();
			// The same colour as the controller's color1.
			slot.originalColor = new Color(0.2f, 0.2f, 0.3f);
			slot.highlightColor = new Color(0.5f, 0.5f, 0.7f);
			slot.scoreHighlightColor = Color.white;
			slot.blockedColor = Color.black;
			slot.blockedScaleMultiplier = 0.8f;
			slot.scaleDownDuration = 0.2f;
			slot.scaleDownCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			slot.fadeInDuration = 0.2f;
			// The tile starts hidden twice over: its PieceTile is disabled and its object
			// inactive.
			GameObject tile = Make.LocalChild(go, "Tile", Vector3.zero);
			slot.tile = tile.AddComponent<PieceTile>();
			slot.tile.spriteRenderer = tile.AddComponent<SpriteRenderer>();
			slot.tile.enabled = false;
			tile.SetActive(false);
			return go;
		}
	}
}

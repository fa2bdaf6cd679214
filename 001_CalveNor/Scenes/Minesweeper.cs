/*
 * Builds the Minesweeper game's object tree in code, and Register adds it as Games/minesweeper.
 * Build gives the root the game and a Grid, plus a single-touch area whose tap, long-press,
 * cancel, release and drag events call the game's handlers by name. It then adds a text per cell,
 * the UI built through Text, UiButton and HintButton, sounds, effects and four difficulty settings
 * from Settings. CellsView then rewrites the cell texts every frame from the game's board state.
 */
using System.Reflection;
using CalveNor.Games.Minesweeper;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MinesweeperGame = CalveNor.Games.Minesweeper.Minesweeper;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Minesweeper prefab: the game on a Grid of unit cells (scaled by the difficulty's tilemapScale) with a
	/// JTouchable over the board, a tap target per cell (Minesweeper/Cells/X_Y, up to the largest board), the mines
	/// text, the flag, shovel and hint buttons (Minesweeper/UI/...), sounds and effect prefabs.
	/// </summary>
	static class Minesweeper
	{
		/// <summary>
		/// 16 by 30 is the largest board, used by both hard and extra hard, so the collider and
		/// cell texts sized for it cover every difficulty.
		/// </summary>
		const int MaxWidth = 16, MaxHeight = 30;

		static void Register()
		{
			Resources.AddPrefab("Games/minesweeper", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("Minesweeper");
			root.transform.position = new Vector3(0f, 200f);
			MinesweeperGame game = root.AddComponent<MinesweeperGame>();
			Make.Set(game, "grid", root.AddComponent<Grid>());

			GameObject camera = Make.Child(root, "Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;

			// The board's touches: the collider covers the largest board, the game finds the cell under the pointer.
			BoxCollider2D area = root.AddComponent<BoxCollider2D>();
			area.size = new Vector2(MaxWidth, MaxHeight);
			// A box collider is centred on its offset, so shifting it by half its size puts its
			// corner at the root. It then spans x 0 to 16 and y 0 to 30 in the root's space, one
			// unit per column and row.
			area.offset = new Vector2(MaxWidth / 2f, MaxHeight / 2f);
			JTouchable touchable = root.AddComponent<JTouchable>();
			touchable.raycastLength = 1000f;
			// ~0 sets every bit, so the raycast considers all layers.
			touchable.layerMask = ~0;
			touchable.maximumTouchesAllowed = 1;
			touchable.maximumTouchesAllowedOnThisTouchable = 1;
			touchable.dragDistanceThreshold = 0.02f;
			touchable.tapTimeThreshold = 0.5f;
			touchable.longPressTimeThreshold = 0.6f;
			touchable.touchEvents = new TouchEvents { onTap = new TouchEvent(), onLongPress = new TouchEvent(), onCancel = new TouchEvent(), onRelease = new TouchEvent(), onDrag = new TouchEvent() };
			touchable.touchEvents.onTap.AddPersistentListener(game, "OnTap");
			touchable.touchEvents.onLongPress.AddPersistentListener(game, "OnLongTap");
			touchable.touchEvents.onCancel.AddPersistentListener(game, "OnCancel");
			touchable.touchEvents.onRelease.AddPersistentListener(game, "OnRelease");
			touchable.touchEvents.onDrag.AddPersistentListener(game, "OnDrag");

			GameObject cells = Make.Child(root, "Cells");
			CellsView view = cells.AddComponent<CellsView>();
			view.game = game;
			// One text per cell of the largest board, 480 in all. On a smaller board CellsView
			// only writes the texts its cells map to.
			view.texts = new TextMeshPro[MaxWidth * MaxHeight];
			for (int x = 0; x < MaxWidth; x++)
				for (int y = 0; y < MaxHeight; y++)
				{
					GameObject cell = Make.Child(cells, x + "_" + y);
					cell.transform.localPosition = new Vector3(x + 0.5f, y + 0.5f);
					// The index is x * 30 + y, the same layout CellsView reads back. Cell (2, 5)
					// is text 65, and the last cell, (15, 29), is text 479.
					view.texts[x * MaxHeight + y] = cell.AddComponent<TextMeshPro>();
				}

			// The UI sits left of and below the board, clear of it; its rects are a cell in size, since the game scales the board.
			GameObject ui = Make.Child(root, "UI");
			ui.AddComponent<Canvas>();
			ui.transform.localPosition = new Vector3(-8f, -1f);
			Make.Set(game, "minesRemainingText", Text(ui, "MinesRemaining", new Vector3(0f, 4f)));
			game.flagButton = UiButton(ui, "Flag", new Vector3(0f, 0f), game, "OnFlagTapped");
			game.shovelButton = UiButton(ui, "Shovel", new Vector3(0f, 1f), game, "OnShovelTapped");
			game.flagButtonColorWhenFlagging = Color.red;
			game.shovelButtonColorWhenNotFlagging = Color.green;
			game.unselectedButtonsBackgroundColor = Color.grey;
			Make.Set(game, "hintButton", HintButton(ui, game));

			GameObject audio = Make.Child(root, "Audio");
			Make.Set(game, "numberSound", audio.AddComponent<AudioSource>());
			foreach (string clip in new[] { "flagSound", "clearSound", "mineSound", "winSound" })
				Make.Set(game, clip, AudioClip.Create(clip, 4410, 1, 44100, false));

			Make.Set(game, "digEffect", new GameObject("DigEffect").AddComponent<ParticleSystem>());
			Make.Set(game, "setFlagEffect", new GameObject("SetFlagEffect").AddComponent<ParticleSystem>());
			Make.Set(game, "explodeEffect", new GameObject("ExplodeEffect"));
			Make.Set(game, "hintEffect", new GameObject("HintEffect"));
			Make.Set(game, "explodeDelayStep", 0.1f);
			Make.Set(game, "floodDelayStep", 0.02f);

			// Mine density rises with difficulty: 10 of 81 cells on easy (about 12%) and 40 of 256
			// on medium (about 16%). Hard and extra hard place 99 and 120 of 480 (about 21% and
			// 25%), while the starting hints drop from 3 to 1.
			Make.Set(game, "easySettings", Settings(9, 9, 10, 100f, 3));
			Make.Set(game, "mediumSettings", Settings(16, 16, 40, 60f, 3));
			Make.Set(game, "hardSettings", Settings(16, 30, 99, 50f, 2));
			Make.Set(game, "extraHardSettings", Settings(16, 30, 120, 50f, 1));
			return root;
		}

		static MinesweeperGame.Settings Settings(int width, int height, int mines, float scale, int hints)
		{
			// Every difficulty shares the same extra-hint values, 20 and 40. Only size, mine
			// count, scale and starting hints differ.
			return new MinesweeperGame.Settings { width = width, height = height, mineCount = mines, tilemapScale = scale, startNumHints = hints, extraHintEveryInitial = 20, extraHintEveryMax = 40 };
		}

		static TextMeshProUGUI Text(GameObject parent, string name, Vector3 position)
		{
			GameObject go = Make.Child(parent, name);
			go.transform.localPosition = position;
			TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
			text.rectTransform.sizeDelta = Vector2.one;
			return text;
		}

		static Button UiButton(GameObject parent, string name, Vector3 position, MinesweeperGame game, string method)
		{
			GameObject go = Make.Child(parent, name);
			go.transform.localPosition = position;
			Image image = go.AddComponent<Image>();
			image.rectTransform.sizeDelta = Vector2.one;
			Button button = go.AddComponent<Button>();
			button.image = image;
			// The handler is given as a string, so it has to match a method name on the game.
			button.onClick.AddPersistentListener(game, method);
			return button;
		}

		static PowerButton HintButton(GameObject parent, MinesweeperGame game)
		{
			GameObject go = Make.Child(parent, "Hint");
			go.transform.localPosition = new Vector3(0f, 2f);
			go.AddComponent<Canvas>();
			go.AddComponent<Image>().rectTransform.sizeDelta = Vector2.one;
			PowerButton hint = go.AddComponent<PowerButton>();
			hint.button = go.AddComponent<JButton>();
			// Both JButton events are created here before any listener is added, since only onTap
			// gets one. onRelease is left with no listener.
			hint.button.callback.onTap.evento = new UnityEvent();
			hint.button.callback.onRelease.evento = new UnityEvent();
			hint.button.callback.onTap.evento.AddPersistentListener(game, "OnHintClick");
			hint.button.Activate(true);
			hint.button.ActivateInteraction();
			hint.label = Text(go, "Label", Vector3.zero);
			hint.numberValue = Text(go, "Number", Vector3.zero);
			hint.add = Make.Child(go, "Add");
			hint.addNoVideo = Make.Child(go, "AddNoVideo");
			hint.value = Make.Child(go, "Value");
			hint.inactive = Make.Child(go, "Inactive");
			Make.Set(hint, "powerIncreaseAnimation", Make.Child(go, "IncreaseAnimation"));
			Make.Set(hint, "processing", Make.Child(go, "Processing").AddComponent<JTransition>());
			return hint;
		}

		/// <summary>
		/// The board's plain view (the game's code draws no cells): each cell's text shows the game's board state, blank
		/// while covered, F for a flag, . for a dug empty cell, its number, * for a mine.
		/// </summary>
		public class CellsView : MonoBehaviour
		{
			/// <summary>
			/// Looked up once for the type. BoardState is a non-public instance property of the
			/// game, so it is read through reflection.
			/// </summary>
			static readonly PropertyInfo BoardState = typeof(MinesweeperGame).GetProperty("BoardState", BindingFlags.Instance | BindingFlags.NonPublic);
			public MinesweeperGame game;
			public TextMeshPro[] texts;

			void LateUpdate()
			{
				// The is-pattern skips the frame when the value is null or not a Grid2D<Cell>.
				// LateUpdate runs after every Update, so the texts show the state the game left
				// this frame.
				if (BoardState.GetValue(game) is Grid2D<Cell> board)
					foreach (Grid2D<Cell>.CellInf ci in board.All)
						texts[ci.x * MaxHeight + ci.y].text = ci.data.digged ? ci.data.type == CellType.MINE ? "*" : ci.data.type == CellType.EMPTY ? "." : ((int)ci.data.type).ToString() : ci.data.flagged ? "F" : "";
			}
		}
	}
}

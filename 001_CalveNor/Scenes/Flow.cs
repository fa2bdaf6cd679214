/*
 * Registers a builder for the Flow game object, with all UI under one 1080 x 1920 canvas. Build
 * gives the game its grid of tiles, the colour list with one UILineRenderer per colour plus one
 * for the closing segment, the finger circle, the sequencer, the score effect and the hint button.
 * It also sets four difficulty settings and the sound clips, then adds a hidden level-complete
 * popup. Every link into the game goes through Make.Set by field name, and At places each element
 * by local position after it is created.
 */
using System.Collections.Generic;
using CalveNor.Games.Flow;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using FlowGame = CalveNor.Games.Flow.Flow;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Flow prefab, Games/flow: a 5 by 5 board (Canvas/Grid/RowN/TileN, row 0 at the top; a level renames its
	/// tiles "X:x Y:y"), tile centres 150 pixels apart from 240,1400; a pipe renderer per colour, the Hint button and
	/// the level-complete popup (Canvas/NextLevel/Next). Positions are screen pixels.
	/// </summary>
	static class Flow
	{
		const int GridSize = 5;
		/// <summary>
		/// Build makes one line renderer per entry, so both lists have seven items and index i
		/// lines up in both.
		/// </summary>
		static readonly Color[] colours = { Color.red, Color.green, Color.blue, Color.yellow, new Color(1f, 0.5f, 0f), Color.cyan, Color.magenta };

		static void Register()
		{
			Resources.AddPrefab("Games/flow", Build);
		}

		static GameObject At(GameObject go, Vector3 position)
		{
			// It returns the same object, so creating and placing an element fit in one
			// expression.
			go.transform.localPosition = position;
			return go;
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("flow");
			GameObject canvasGo = Make.Ui("Canvas", root.transform, 1080f, 1920f, typeof(Canvas));
			Transform canvas = canvasGo.transform;
			FlowGame game = root.AddComponent<FlowGame>();
			Make.Set(game, "canvas", canvasGo.GetComponent<Canvas>());
			Make.Set(game, "grid", Grid(canvas));
			Make.Set(game, "colors", new List<Color>(colours));
			Make.Set(game, "tileDefaultBackground", new Color(0.1f, 0.1f, 0.1f, 0.8f));
			List<UILineRenderer> renderers = new List<UILineRenderer>();
			for (int i = 0; i < colours.Length; i++)
				renderers.Add(Make.Ui("Line" + i, canvas, 1080f, 1920f, typeof(UILineRenderer)).GetComponent<UILineRenderer>());
			Make.Set(game, "lineRenderers", renderers);
			Make.Set(game, "temporaryClosingRenderer", Make.Ui("ClosingLine", canvas, 1080f, 1920f, typeof(UILineRenderer)).GetComponent<UILineRenderer>());
			Make.Set(game, "fingerCircle", Make.Ui("FingerCircle", canvas, 100f, 100f, typeof(Image)).GetComponent<Image>());
			Make.Set(game, "sequencer", Make.Ui("Sequencer", canvas).AddComponent<FlowSequencer>());
			Make.Set(game, "scoreEffect", Make.Ui("ScoreEffect", canvas).AddComponent<ScoreEffect>());
			Make.Set(game, "hintButton", HintButton(canvas, game));
			// Harder settings start with fewer hints and raise both extraHintEvery values, from 3,
			// 3, 5 on easy to 1, 6, 10 on extra hard.
			Make.Set(game, "easySettings", new FlowGame.Settings { startNumHints = 3, extraHintEveryInitial = 3, extraHintEveryMax = 5 });
			Make.Set(game, "mediumSettings", new FlowGame.Settings { startNumHints = 2, extraHintEveryInitial = 4, extraHintEveryMax = 6 });
			Make.Set(game, "hardSettings", new FlowGame.Settings { startNumHints = 1, extraHintEveryInitial = 5, extraHintEveryMax = 8 });
			Make.Set(game, "extraHardSettings", new FlowGame.Settings { startNumHints = 1, extraHintEveryInitial = 6, extraHintEveryMax = 10 });
			Make.Set(game, "lineCompleteBulgeTime", 0.1f);
			Make.Set(game, "lineCompleteBulgePauseTime", 0.1f);
			// Each name is both the field being set and, with flow_ in front, the clip's name; for
			// example, winSound gets flow_winSound.
			foreach (string clip in new[] { "pianoSound", "winSound", "rightWordSound", "repeatWordSound", "hintSound" })
				Make.Set(game, clip, AudioClip.Create("flow_" + clip, 4410, 1, 44100, false));

			GameObject popup = At(Make.Ui("NextLevel", canvas, 800f, 600f, typeof(Image)), new Vector3(540f, 960f));
			Make.Text("Text", popup.transform, "Level complete!");
			game.nextLevelPopup = popup.AddComponent<JTransition>();
			// The Next button sits 200 below the popup's centre and calls OnNextLevelPopupComplete
			// on the game.
			At(Make.Button("Next", popup.transform, game, nameof(FlowGame.OnNextLevelPopupComplete)).gameObject, new Vector3(0f, -200f));
			popup.SetActive(false);
			return root;
		}

		// Rows of tiles, each a background with the dot's circle and the pipe's inner circle.
		static FlowGrid Grid(Transform canvas)
		{
			GameObject go = At(Make.Ui("Grid", canvas, 750f, 750f, typeof(VerticalLayoutGroup)), new Vector3(540f, 1100f));
			for (int y = 0; y < GridSize; y++)
			{
				// Row y sits at 300 - 150y, so row 0 is at +300 and row 4 at -300. Tiles are 140
				// wide on a 150 step, which leaves a 10 pixel gap between neighbours.
				GameObject row = At(Make.Ui("Row" + y, go.transform, 750f, 140f, typeof(HorizontalLayoutGroup)), new Vector3(0f, 300f - 150f * y));
				for (int x = 0; x < GridSize; x++)
				{
					GameObject tileGo = At(Make.Ui("Tile" + x, row.transform, 140f, 140f, typeof(Image)), new Vector3(-300f + 150f * x, 0f));
					Tile tile = tileGo.AddComponent<Tile>();
					// On the 140 tile, the dot's circle is 100 across and the pipe's inner circle
					// 60.
					tile.circle = Make.Ui("Circle", tileGo.transform, 100f, 100f, typeof(Image)).GetComponent<Image>();
					tile.innerCircle = Make.Ui("InnerCircle", tileGo.transform, 60f, 60f, typeof(Image)).GetComponent<Image>();
					Make.Set(tile, "background", tileGo.GetComponent<Image>());
					Make.Set(tile, "rectTransform", tileGo.GetComponent<RectTransform>());
				}
			}
			FlowGrid grid = go.AddComponent<FlowGrid>();
			Make.Set(grid, "rectTransform", go.GetComponent<RectTransform>());
			return grid;
		}

		static PowerButton HintButton(Transform canvas, FlowGame game)
		{
			GameObject go = At(Make.Button("Hint", canvas, game, nameof(FlowGame.OnHintButtonTapped)).gameObject, new Vector3(940f, 200f));
			PowerButton hint = Make.PowerButton(go, "Hint");
			return hint;
		}
	}
}

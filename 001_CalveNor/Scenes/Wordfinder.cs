/*
 * Builds the Word Finder prefab and the drag toast from code and registers both. Build puts a 1080
 * by 1920 canvas under the root, then fills the Wordfinder component: crossword grid, key circle,
 * guess text, Hint and Shuffle buttons, next-level popup with its exit animation, effect, colour
 * schemes, per-difficulty settings, sounds and timings. Key places the keys with the same Radius
 * that Build gives the game as circleRadius, around the same circleCentre used for circleParent
 * and circle.
 */
using CalveNor.Games.Wordfinder;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WordfinderGame = CalveNor.Games.Wordfinder.Wordfinder;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Word Finder prefab, Games/wordfinder: the crossword's 5 by 5 tiles (Canvas/Grid/RowN/TileN, row 0 at the
	/// top), six letter keys on a circle (Canvas/Keys/KeyN, centre 540,600), the guess text, Hint and Shuffle buttons,
	/// the next-level popup (Canvas/NextLevel/Next), sounds and settings; and the drag toast, Wordfinder/DragToast.
	/// Positions are screen pixels.
	/// </summary>
	static class Wordfinder
	{
		const int GridSize = 5, Keys = 6;
		const float Radius = 250f;
		static readonly Vector3 circleCentre = new Vector3(540f, 600f);

		static void Register()
		{
			Resources.AddPrefab("Games/wordfinder", Build);
			Resources.AddPrefab(Games.Wordfinder.SmartToast.FN, () => Make.Ui("DragToast", null, 600f, 100f, typeof(Games.Wordfinder.SmartToast)));
		}

		/// <summary>
		/// Sets the local position and returns the same object, so a build call can be wrapped in
		/// place.
		/// </summary>
		static GameObject At(GameObject go, Vector3 position)
		{
			go.transform.localPosition = position;
			return go;
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("wordfinder");
			AudioGenerators oscillators = root.AddComponent<AudioGenerators>();
			oscillators.adsrFrequencies = new double[0];
			Make.Ui("Audio", root.transform).AddComponent<AudioManager>().numeroCanali = 2;
			GameObject canvasGo = Make.Ui("Canvas", root.transform, 1080f, 1920f, typeof(Canvas));
			// A reference resolution equal to the canvas size keeps the pixel positions below in
			// the same 1080 by 1920 space.
			canvasGo.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
			Transform canvas = canvasGo.transform;

			WordfinderGame game = root.AddComponent<WordfinderGame>();
			game.oscillators = oscillators;
			game.canvas = canvasGo.GetComponent<Canvas>();
			Grid(canvas);

			game.circleParent = At(Make.Ui("Circle", canvas, 600f, 600f), circleCentre);
			game.circle = At(Make.Ui("CircleImage", canvas, 600f, 600f, typeof(Image)), circleCentre);
			GameObject keys = Make.Ui("Keys", canvas, 1080f, 800f);
			game.keySequencer = keys.AddComponent<KeySequencer>();
			for (int i = 0; i < Keys; i++)
				Key(keys.transform, i);
			game.circleRadius = Radius;

			GameObject guess = At(Make.Ui("Guess", canvas, 600f, 120f), new Vector3(540f, 950f));
			guess.AddComponent<TextMeshProUGUI>();
			game.guessTextParent = guess;
			game.hintButton = HintButton(canvas, game);
			At(Make.Button("Shuffle", canvas, game, nameof(WordfinderGame.OnShuffleClick)).gameObject, new Vector3(140f, 200f));

			GameObject popup = Make.Ui("NextLevel", canvas, 800f, 600f, typeof(Image));
			At(popup, new Vector3(540f, 960f));
			Make.Text("Text", popup.transform, "Level complete!");
			game.nextLevelPopup = popup.AddComponent<JTransition>();
			game.nextLevelPopup.EXIT = true;
			// The popup leaves by scaling over 0.2 seconds along a straight 0-to-1 curve.
			game.nextLevelPopup.exitAnimation = new JTransition.FullAnimation { SCALE = true, scale = new JTransition.ScaleAnimation { parameters = new AnimationParameters { duration = 0.2f, curve = AnimationCurve.Linear(0f, 0f, 1f, 1f) } } };
			Button next = Make.Button("Next", popup.transform, game.nextLevelPopup, nameof(JTransition.DisappearButton));
			// Next gets this listener on the game besides the DisappearButton target on the
			// popup's JTransition given to Make.Button.
			next.onClick.AddPersistentListener(game, nameof(WordfinderGame.OnNextLevelPopupComplete));
			At(next.gameObject, new Vector3(0f, -200f));

			GameObject effect = Make.Ui("CorrectLetter", canvas);
			effect.SetActive(false);
			game.correctLetterEffect = effect.AddComponent<ParticleSystem>();

			// Only the normal colours differ between the two schemes; both highlight with the same
			// blue fill and white text.
			Make.Set(game, "darkScheme", new WordfinderGame.ColorScheme { normalState = new LetterState { fillColor = Color.white, textColor = Color.black }, highlightedState = new LetterState { fillColor = new Color(0.3f, 0.5f, 0.9f), textColor = Color.white } });
			Make.Set(game, "lightScheme", new WordfinderGame.ColorScheme { normalState = new LetterState { fillColor = Color.black, textColor = Color.white }, highlightedState = new LetterState { fillColor = new Color(0.3f, 0.5f, 0.9f), textColor = Color.white } });
			// Easy starts with 5 hints, extraHintEvery 2 and 1 hint placed at each level's start;
			// medium has 3 and 3, and hard 1 and 5, with none placed.
			Make.Set(game, "easySettings", new WordfinderGame.Settings { startNumHints = 5, extraHintEvery = 2, numHintsToPlaceAtStartOfEachLevel = 1 });
			Make.Set(game, "mediumSettings", new WordfinderGame.Settings { startNumHints = 3, extraHintEvery = 3, numHintsToPlaceAtStartOfEachLevel = 0 });
			Make.Set(game, "hardSettings", new WordfinderGame.Settings { startNumHints = 1, extraHintEvery = 5, numHintsToPlaceAtStartOfEachLevel = 0 });
			// GetField with only a name finds public instance fields, so each of these names must
			// be a public field on Wordfinder; a missing one returns null, and SetValue then
			// throws. Each clip is 4410 samples at 44100 Hz, or 0.1 seconds.
			foreach (string clip in new[] { "letterSound", "winSound", "rightWordSound", "repeatWordSound", "hintSound" })
				typeof(WordfinderGame).GetField(clip).SetValue(game, AudioClip.Create("wordfinder_" + clip, 4410, 1, 44100, false));
			game.guessBulgeTime = 0.1f;
			game.guessBulgePauseTime = 0.1f;
			game.shakeDist = 20f;
			game.shakeTime = 0.05f;
			game.numShakes = 2;
			game.letterShuffleTime = 0.2f;
			game.hintOnStartInitialDelay = 0.2f;
			game.hintOnStartStaggering = 0.1f;
			game.correctLetterDelayPerLetter = 0.05f;
			game.touchDistanceLeniency = 1f;
			return root;
		}

		// The crossword: rows of tiles, each a fill with an outline and a letter, 130 pixels apart.
		static void Grid(Transform canvas)
		{
			GameObject grid = At(Make.Ui("Grid", canvas, 650f, 650f, typeof(VerticalLayoutGroup)), new Vector3(540f, 1450f));
			CrosswordGrid crossword = grid.AddComponent<CrosswordGrid>();
			// Empty and not-filled tiles share the dark fill; only filled tiles turn blue, the
			// same blue the schemes use for highlights.
			crossword.emptyState = new TileState { fillColor = new Color(0.15f, 0.15f, 0.2f) };
			crossword.notFilledState = new TileState { fillColor = new Color(0.15f, 0.15f, 0.2f) };
			crossword.filledState = new TileState { fillColor = new Color(0.3f, 0.5f, 0.9f) };
			for (int y = 0; y < GridSize; y++)
			{
				// Rows sit at y = 260 - 130y, so row 0 is at 260 and row 4 at -260, with row 0 on
				// top. Tiles likewise run from x -260 to 260, 130 apart, which spans the 650-wide
				// grid with 120-pixel tiles and 10-pixel gaps.
				GameObject row = At(Make.Ui("Row" + y, grid.transform, 650f, 120f, typeof(HorizontalLayoutGroup)), new Vector3(0f, 260f - 130f * y));
				for (int x = 0; x < GridSize; x++)
				{
					GameObject go = At(Make.Ui("Tile" + x, row.transform, 120f, 120f, typeof(Image), typeof(Outline)), new Vector3(-260f + 130f * x, 0f));
					Tile tile = go.AddComponent<Tile>();
					Make.Set(tile, "fill", go.GetComponent<Image>());
					Make.Set(tile, "outline", go.GetComponent<Outline>());
					Make.Set(tile, "text", Make.Text("Letter", go.transform, ""));
				}
			}
		}

		// A letter key on the circle, where the game puts the i-th of six.
		static void Key(Transform parent, int i)
		{
			// The angle is 60 degrees times i, counter-clockwise from the right: key 0 lands at
			// 790,600, key 1 at about 665,816.5 and key 3 at 290,600.
			float angle = Mathf.Deg2Rad * 360f / Keys * i;
			GameObject go = At(Make.Ui("Key" + i, parent, 150f, 150f, typeof(Image)), circleCentre + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * Radius);
			JButton button = go.AddComponent<JButton>();
			// Each of the three events gets an empty UnityEvent here, and this code adds no
			// listeners to them.
			button.callback.onTap.evento = new UnityEvent();
			button.callback.onPress.evento = new UnityEvent();
			button.callback.onRelease.evento = new UnityEvent();
			button.Activate(true);
			button.ActivateInteraction();
			Key key = go.AddComponent<Key>();
			Make.Set(key, "fill", go.GetComponent<Image>());
			key.text = Make.Text("Letter", go.transform, "");
			// All three states get the same white fill and black text, so a key looks the same in
			// each state.
			key.normalState = key.selectedState = key.disabledState = new LetterState { fillColor = Color.white, textColor = Color.black };
		}

		static PowerButton HintButton(Transform canvas, WordfinderGame game)
		{
			GameObject go = At(Make.Button("Hint", canvas, game, nameof(WordfinderGame.OnHintClick)).gameObject, new Vector3(940f, 200f));
			// The Hint object is a Button wired to OnHintClick that also carries the PowerButton
			// which Make.PowerButton builds on it, and the game keeps that PowerButton.
			PowerButton hint = Make.PowerButton(go, "Hint");
			return hint;
		}
	}
}

/*
 * Builds the Hangman prefab from code. Register links the path Games/hangman to Build, and Build
 * makes a 1080 x 1920 UI root that carries a Main and a Hangman component. It then adds the stage
 * images, the tile row, the keyboard, the hint button, the popups, the effects, the sounds, two
 * colour schemes and three difficulty settings, and hands each to the game under a field name
 * through Make.Set. The helper methods each build one kind of part and return it to Build.
 */
using CalveNor.Games.Hangman;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.UI;
using HangmanGame = CalveNor.Games.Hangman.Hangman;
using HangmanKey = CalveNor.Games.Hangman.Key;
using HangmanKeyboard = CalveNor.Games.Hangman.Keyboard;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Hangman prefab: the drawing's stages (Hangman/Stages/StageN), a row of letter tiles (Hangman/Row/TileN),
	/// a key per letter (Hangman/Keyboard/A...), the hint button, win and lose popups, effects, sounds and settings.
	/// </summary>
	static class Hangman
	{
		/// <summary>
		/// Ten tiles at 100 px steps from -450 place Tile0 at x -450 and Tile9 at x 450, inside the
		/// 1000 px row.
		/// </summary>
		const int NumStages = 7, MaxLetters = 10;

		static void Register()
		{
			Resources.AddPrefab("Games/hangman", Build);
		}

		static GameObject Build()
		{
			GameObject root = Make.Ui("Hangman", null, 1080f, 1920f);
			Games.Hangman.Main main = root.AddComponent<Games.Hangman.Main>();
			// The correct colour here is the same green that Scheme uses for correct letters and
			// won tiles.
			main.theme = new Games.Hangman.Main.Theme { correct = new Color(0.42f, 0.67f, 0.39f), correctDarkened = new Color(0.3f, 0.5f, 0.28f), filled = new Color(0.85f, 0.85f, 0.85f) };
			// Every clip in this file is one channel of 4410 samples at 44100 Hz, which makes it
			// 0.1 s long.
			main.audioClips = new Games.Hangman.Main.AudioClips { correct = AudioClip.Create("correct", 4410, 1, 44100, false) };
			HangmanGame game = root.AddComponent<HangmanGame>();

			GameObject stagesGo = Make.Ui("Stages", root.transform, 600f, 600f);
			stagesGo.transform.localPosition = new Vector3(0f, 500f);
			GameObject[] stages = new GameObject[NumStages];
			// All stages share one size and one spot, so they stack on top of each other, and the
			// array order follows the names Stage0 to Stage6.
			for (int i = 0; i < NumStages; i++)
				stages[i] = Make.Ui("Stage" + i, stagesGo.transform, 600f, 600f, typeof(Image));
			Make.Set(game, "stages", stages);

			// Row.tiles reads its children last first, so Tile0 is made last.
			GameObject rowGo = Make.Ui("Row", root.transform, 1000f, 120f);
			rowGo.AddComponent<Row>();
			for (int i = MaxLetters - 1; i >= 0; i--)
			{
				GameObject tileGo = Make.Ui("Tile" + i, rowGo.transform, 90f, 110f, typeof(Image), typeof(Outline));
				// Worked through: i = 3 gives -450 + 300 = -150. Each tile's place depends only on
				// its index, not on the order in which it is made.
				tileGo.transform.localPosition = new Vector3(-450f + i * 100f, 0f);
				Tile tile = tileGo.AddComponent<Tile>();
				Make.Set(tile, "text", Make.Text("Text", tileGo.transform, ""));
				Make.Set(tile, "fill", tileGo.GetComponent<Image>());
				Make.Set(tile, "outline", tileGo.GetComponent<Outline>());
			}

			GameObject keyboardGo = Make.Ui("Keyboard", root.transform, 1080f, 400f);
			keyboardGo.transform.localPosition = new Vector3(0f, -500f);
			HangmanKeyboard keyboard = keyboardGo.AddComponent<HangmanKeyboard>();
			// The keys follow the QWERTY layout with rows of 10, 9 and 7 letters.
			string[] lines = { "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" };
			for (int l = 0; l < lines.Length; l++)
				for (int k = 0; k < lines[l].Length; k++)
					Key(lines[l][k], keyboardGo.transform, new Vector3(-450f + k * 100f, 120f - l * 120f));
			Make.Set(game, "keyboard", keyboard);

			Make.Set(game, "hintButton", HintButton(root));
			Make.Set(game, "popupWin", Popup(root, "PopupWin"));
			Make.Set(game, "popupLose", Popup(root, "PopupLose"));

			foreach (string effect in new[] { "correctLetterEffect", "correctLetterEffectWhenWon" })
			{
				// Each effect object takes its name from the field it fills, and it starts
				// inactive.
				GameObject go = Make.Ui(effect, root.transform);
				go.SetActive(false);
				Make.Set(game, effect, go.AddComponent<ParticleSystem>());
			}
			foreach (string clip in new[] { "winSound", "loseSound", "letterSound" })
				Make.Set(game, clip, AudioClip.Create(clip, 4410, 1, 44100, false));

			// The parameter sets the default tile text and the empty keys' text: white for the
			// dark scheme and black for the light one.
			Make.Set(game, "darkScheme", Scheme(Color.white));
			Make.Set(game, "lightScheme", Scheme(Color.black));
			// From easy to hard the values move one way: the start stage rises from 0 to 2, the
			// hints fall from 3 to 1, and the wrong letters given at the start fall from 2 to 0.
			Make.Set(game, "easySettings", new HangmanGame.Settings { extraEasiness = 4, startStage = 0, numWrongLettersToGiveAtStartOfEachLevel = 2, startShowCorrectLetters = 1, startNumHints = 3, extraHintEvery = 3 });
			Make.Set(game, "mediumSettings", new HangmanGame.Settings { extraEasiness = 2, startStage = 1, numWrongLettersToGiveAtStartOfEachLevel = 1, startShowCorrectLetters = 0, startNumHints = 2, extraHintEvery = 5 });
			Make.Set(game, "hardSettings", new HangmanGame.Settings { extraEasiness = 0, startStage = 2, numWrongLettersToGiveAtStartOfEachLevel = 0, startShowCorrectLetters = 0, startNumHints = 1, extraHintEvery = 0 });
			return root;
		}

		static HangmanGame.ColorScheme Scheme(Color text)
		{
			return new HangmanGame.ColorScheme
			{
				defaultState = new TileState { textColor = text },
				wonState = new TileState { textColor = new Color(0.42f, 0.67f, 0.39f) },
				lostState = new TileState { textColor = Color.red },
				emptyState = new LetterState { fillColor = Color.white, keyboardTextColor = text },
				correctState = new LetterState { fillColor = new Color(0.42f, 0.67f, 0.39f), keyboardTextColor = Color.white },
				incorrectState = new LetterState { fillColor = Color.black, keyboardTextColor = Color.white },
			};
		}

		static void Key(char letter, Transform parent, Vector3 position)
		{
			GameObject go = Make.Ui(letter.ToString(), parent, 90f, 110f, typeof(Image), typeof(Button));
			go.transform.localPosition = position;
			JButton button = Make.TapButton(go);
			HangmanKey key = go.AddComponent<HangmanKey>();
			Make.Set(key, "fill", go.GetComponent<Image>());
			Make.Set(key, "text", Make.Text("Text", go.transform, letter.ToString()));
			key.strike = Make.Ui("Strike", go.transform, 90f, 10f, typeof(Image));
			key.strike.AddComponent<Strike>();
			key.strike.SetActive(false);
			// The key code is worked out from the letter. For example, 'D' gives KeyCode.A + 3,
			// which is KeyCode.D, because Unity numbers the letter keys one after another.
			key.SetKey((KeyCode)((int)KeyCode.A + letter - 'A'), letter.ToString());
		}

		static JTransition Popup(GameObject root, string name)
		{
			GameObject go = Make.Ui(name, root.transform, 800f, 600f, typeof(Image));
			// Any name other than PopupWin gets the losing text.
			Make.Text("Text", go.transform, name == "PopupWin" ? "You win!" : "You lose");
			JTransition popup = go.AddComponent<JTransition>();
			go.SetActive(false);
			return popup;
		}

		static PowerButton HintButton(GameObject root)
		{
			// The hint button gets its own Canvas and sits near the top right.
			GameObject go = Make.Ui("Hint", root.transform, 200f, 120f, typeof(Canvas), typeof(Image));
			go.transform.localPosition = new Vector3(400f, 850f);
			PowerButton hint = Make.PowerButton(go, "Hint");
			// The button field is set to a tap button on the same object that Make.PowerButton was
			// given.
			hint.button = Make.TapButton(go);
			return hint;
		}
	}
}

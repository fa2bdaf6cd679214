/*
 * Builds the Wordle prefab from code and registers it under Games/wordle. Build lays out six rows
 * of five tiles, a keyboard of letter keys plus Enter and Back, and a hidden key prefab. It then
 * gives the Wordle component its keyboard, hint and submit buttons, effects, sounds, two colour
 * schemes and per-difficulty settings through Make.Set. Key builds every keyboard key and the
 * prefab the same way, so each one carries a JButton, a fill, a label and a KeyCode.
 */
using CalveNor.Games.Wordle;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WordleGame = CalveNor.Games.Wordle.Wordle;
using Keyboard = CalveNor.SyviRex.Keyboard;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Wordle prefab: six rows of five tiles (Wordle/Rows/RowN/TileN), the keyboard with a key per letter plus
	/// Enter and Back (Wordle/Keyboard/A...), the hint and submit buttons, effects, sounds and settings.
	/// </summary>
	static class Wordle
	{
		const int NumRows = 6, WordLength = 5;

		static void Register()
		{
			Resources.AddPrefab("Games/wordle", Build);
		}

		static GameObject Build()
		{
			GameObject root = Make.Ui("Wordle", null, 1080f, 1920f);
			WordleGame game = root.AddComponent<WordleGame>();
			root.AddComponent<ToastFactory>();

			GameObject rows = Make.Ui("Rows", root.transform, 1000f, 1200f);
			for (int r = 0; r < NumRows; r++)
			{
				GameObject rowGo = Make.Ui("Row" + r, rows.transform, 1000f, 180f);
				// Rows step down by 190 from 500, so row 0 is at 500 and row 5 at -450. Tiles step
				// by 190 from -380, so five 170-wide tiles, centred on 0, leave 20 between them.
				rowGo.transform.localPosition = new Vector3(0f, 500f - r * 190f);
				Row row = rowGo.AddComponent<Row>();
				Tile[] tiles = new Tile[WordLength];
				for (int c = 0; c < WordLength; c++)
				{
					GameObject tileGo = Make.Ui("Tile" + c, rowGo.transform, 170f, 170f, typeof(Image), typeof(Outline));
					tileGo.transform.localPosition = new Vector3(-380f + c * 190f, 0f);
					tiles[c] = tileGo.AddComponent<Tile>();
					Make.Set(tiles[c], "text", Make.Text("Text", tileGo.transform, ""));
					Make.Set(tiles[c], "fill", tileGo.GetComponent<Image>());
					Make.Set(tiles[c], "outline", tileGo.GetComponent<Outline>());
				}
				// Only the first tile of each row gets a KeyCapture, together with its
				// TMP_InputField.
				tiles[0].gameObject.AddComponent<KeyCapture>().inputField = tiles[0].gameObject.AddComponent<TMP_InputField>();
				Make.Set(row, "_tiles", tiles);
			}

			GameObject keyboardGo = Make.Ui("Keyboard", root.transform, 1080f, 500f);
			keyboardGo.transform.localPosition = new Vector3(0f, -600f);
			Keyboard keyboard = keyboardGo.AddComponent<Keyboard>();
			string[] lines = { "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" };
			// KeyCode letters run consecutively from KeyCode.A, so 'Q' gives A + 16 = KeyCode.Q.
			// Keys sit 100 apart from x -450, and lines sit 120 apart from y 150, which puts Q at
			// -450,150 and Z at -450,-90.
			for (int l = 0; l < lines.Length; l++)
				for (int k = 0; k < lines[l].Length; k++)
					Key(lines[l][k].ToString(), keyboardGo.transform, (KeyCode)((int)KeyCode.A + lines[l][k] - 'A'), new Vector3(-450f + k * 100f, 150f - l * 120f));
			Key("Enter", keyboardGo.transform, KeyCode.Return, new Vector3(-450f, -210f), ">");
			Key("Back", keyboardGo.transform, KeyCode.Backspace, new Vector3(450f, -210f), "<");
			// The prefab's text is an empty string, not null, so its label stays empty instead of
			// showing its name; it sits under the root, apart from the live keys, and is inactive.
			GameObject keyPrefab = Key("KeyPrefab", root.transform, KeyCode.None, Vector3.zero, "").gameObject;
			keyPrefab.SetActive(false);
			keyboard.keyPrefab = keyPrefab.GetComponent<Games.Wordle.Key>();
			keyboard.fixedContainer = Make.Ui("LiveKeys", root.transform).transform;
			Make.Set(game, "keyboard", keyboard);

			Make.Set(game, "hintButton", HintButton(root));
			Make.Set(game, "submitButton", SubmitButton(root));

			foreach (string effect in new[] { "correctLetterEffect", "correctPositionEffect", "incorrectLetterEffect" })
			{
				GameObject go = Make.Ui(effect, root.transform);
				go.SetActive(false);
				Make.Set(game, effect, go.AddComponent<ParticleSystem>());
			}
			foreach (string clip in new[] { "submitSound", "winSound", "loseSound", "hintSound" })
				Make.Set(game, clip, AudioClip.Create(clip, 4410, 1, 44100, false));

			Make.Set(game, "darkScheme", Scheme(new Color(0.07f, 0.07f, 0.07f), new Color(0.2f, 0.2f, 0.2f), Color.white));
			Make.Set(game, "lightScheme", Scheme(Color.white, new Color(0.9f, 0.9f, 0.9f), Color.black));
			// extraEasiness falls 4, 2, 0 and the start hints fall 3, 2, 1 from easy to hard,
			// while extraHintEveryInitial grows 8, 12, 16 and extraHintEveryMax grows 4, 6, 8.
			Make.Set(game, "easySettings", new WordleGame.Settings { extraEasiness = 4, startHints = 3, startNumHints = 3, extraHintEveryInitial = 8, extraHintEveryMax = 4 });
			Make.Set(game, "mediumSettings", new WordleGame.Settings { extraEasiness = 2, startHints = 2, startNumHints = 2, extraHintEveryInitial = 12, extraHintEveryMax = 6 });
			Make.Set(game, "hardSettings", new WordleGame.Settings { extraEasiness = 0, startHints = 1, startNumHints = 1, extraHintEveryInitial = 16, extraHintEveryMax = 8 });
			return root;
		}

		static WordleGame.ColorScheme Scheme(Color empty, Color occupied, Color text)
		{
			// Empty tiles take the background fill and an outline in the occupied colour; occupied
			// tiles take the occupied fill and a text-coloured outline. The correct, wrong-spot
			// and incorrect states come from LetterState and are the same in both schemes.
			return new WordleGame.ColorScheme
			{
				emptyState = new LetterState { fillColor = empty, outlineColor = occupied, tileTextColor = text, keyboardTextColor = text, keyboardBackgroundColor = occupied },
				occupiedState = new LetterState { fillColor = occupied, outlineColor = text, tileTextColor = text, keyboardTextColor = text, keyboardBackgroundColor = occupied },
				correctState = LetterState.Correct,
				wrongSpotState = LetterState.PartiallyCorrect,
				incorrectState = LetterState.Incorrect,
			};
		}

		static Games.Wordle.Key Key(string name, Transform parent, KeyCode code, Vector3 position, string text = null)
		{
			GameObject go = Make.Ui(name, parent, 90f, 110f, typeof(Image));
			go.transform.localPosition = position;
			JButton button = Make.TapButton(go);
			Games.Wordle.Key key = go.AddComponent<Games.Wordle.Key>();
			Make.Set(key, "fill", go.GetComponent<Image>());
			// A missing text falls back to the key's name, which is how the letter keys show their
			// letter; SetKey gets the same label along with the KeyCode.
			Make.Set(key, "text", Make.Text("Text", go.transform, text ?? name));
			key.SetKey(code, text ?? name);
			return key;
		}

		static PowerButton HintButton(GameObject root)
		{
			GameObject go = Make.Ui("Hint", root.transform, 200f, 120f, typeof(Canvas), typeof(Image));
			go.transform.localPosition = new Vector3(400f, 850f);
			PowerButton hint = Make.PowerButton(go, "");
			// The PowerButton's button is set to a tap button made on the same object.
			hint.button = Make.TapButton(go);
			return hint;
		}

		static SubmitButton SubmitButton(GameObject root)
		{
			GameObject go = Make.Ui("Submit", root.transform, 400f, 100f, typeof(Image));
			SubmitButton submit = go.AddComponent<SubmitButton>();
			Make.Set(submit, "text", Make.Text("Text", go.transform, "Submit"));
			Make.Set(submit, "fill", go.GetComponent<Image>());
			Make.Set(submit, "button", go.AddComponent<Button>());
			// One scheme object serves both dark and light mode, and its ready-to-submit colour is
			// the fill of LetterState.Correct.
			SubmitButton.Scheme scheme = new SubmitButton.Scheme { canSubmitColor = LetterState.Correct.fillColor, needMoreLettersColor = Color.grey, invalidWordColor = Color.red, canSubmitTextColor = Color.white, needMoreLettersTextColor = Color.white, invalidWordTextColor = Color.white };
			Make.Set(submit, "darkModeScheme", scheme);
			Make.Set(submit, "lightModeScheme", scheme);
			return submit;
		}
	}
}

/*
 * Builds the Simon game's prefab from code and registers Build under Games/simon. Build makes a
 * canvas root holding the game component, one coloured tappable tile per entry of Notes, and a
 * tone generator fed that same Notes array. It then adds the score texts and a level-complete
 * controller, and writes the three private difficulty settings through reflection.
 */
using CalveNor.SyviRex;
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SimonGame = CalveNor.Games.Simon.Simon;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Simon prefab: six tiles to tap (Simon/Layout/Tile0..5, two columns of three), the score texts, the voices and
	/// the level-complete numbers.
	/// </summary>
	static class Simon
	{
		/// <summary>
		/// This array's length sets the tile count. Colors must have at least as many entries,
		/// since the loop reads Colors by the same index.
		/// </summary>
		static readonly double[] Notes = { 523.25, 587.33, 659.25, 739.99, 830.61, 987.77 };
		static readonly Color[] Colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta, Color.cyan };

		static void Register()
		{
			Resources.AddPrefab("Games/simon", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("Simon");
			root.AddComponent<Canvas>();
			SimonGame simon = root.AddComponent<SimonGame>();
			simon.playbackSpeedMul = 1f;
			simon.dualTapTimeThreshold = 500f;

			GameObject layout = Make.Child(root, "Layout");
			for (int i = 0; i < Notes.Length; i++)
			{
				GameObject tile = Make.Child(layout, "Tile" + i);
				Image image = tile.AddComponent<Image>();
				image.color = Colors[i];
				image.rectTransform.sizeDelta = new Vector2(400f, 400f);
				// Even indices go left (x 320) and odd ones right (x 760). The integer i / 2 picks
				// the row: tiles 0-1 sit at y 1400, 2-3 at 960 and 4-5 at 520, leaving 40 between
				// 400-pixel tiles.
				tile.transform.position = new Vector3(540f + (i % 2 == 0 ? -220f : 220f), 1400f - i / 2 * 440f);
				JButton button = tile.AddComponent<JButton>();
				// Each button gets new, empty tap and release events; no listeners are added here.
				button.callback.onTap.evento = new UnityEvent();
				button.callback.onRelease.evento = new UnityEvent();
				button.Activate(true);
				button.ActivateInteraction();
			}

			AudioGenerators audio = Make.Child(root, "Audio").AddComponent<AudioGenerators>();
			audio.gameObject.AddComponent<AudioSource>();
			audio.adsrFrequencies = Notes;
			audio.oneShotCount = 1;
			simon.oscillators = audio;

			simon.scoreText = Make.Child(root, "Score").AddComponent<TextMeshProUGUI>();
			simon.scoreText.transform.position = new Vector3(540f, 1750f);
			simon.scoreTextHeading = Make.Child(root, "ScoreHeading").AddComponent<TextMeshProUGUI>();
			simon.scoreTextHeading.transform.position = new Vector3(540f, 1850f);
			Make.Child(root, "LevelComplete").AddComponent<LevelCompleteController>();

			SetSettings(simon, "easySettings", 0f);
			SetSettings(simon, "mediumSettings", 0f);
			SetSettings(simon, "hardSettings", 0.3f);
			return root;
		}

		// The settings are private serialized fields, set as the inspector would.
		static void SetSettings(SimonGame simon, string field, float probOfSecondTile)
		{
			// GetField returns null for a misspelt name, and SetValue then throws
			// NullReferenceException. Only probOfSecondTile is set; the other Settings members
			// keep their defaults.
			typeof(SimonGame).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.SetValue(simon, new SimonGame.Settings { probOfSecondTile = probOfSecondTile });
		}
	}
}

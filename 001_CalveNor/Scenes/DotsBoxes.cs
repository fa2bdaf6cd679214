/*
 * Registers a builder for the Dots and Boxes game object. It adds a controller with an
 * orthographic camera, an empty Board transform and 4 x 4 size settings, plus inactive templates
 * for the dot, line and box the board is built from. Each template gets a generated sprite named
 * dotsBoxes_ plus its name. A separate audio object holds one AudioSource per sound and a pitch
 * per colour, and the controller receives it last.
 */
using CalveNor.NPlayers.DotsBoxes;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Dots and Boxes prefab, Games/dotsBoxes: the controller with its camera, sounds and the templates it builds
	/// a 4 x 4 board of boxes from (a dot, a line with its touch trigger, a box). Positions are screen pixels.
	/// </summary>
	static class DotsBoxes
	{
		/// <summary>
		/// This is the distance between neighbouring dots in pixels; the line's touch trigger is
		/// sized from it.
		/// </summary>
		const float Spacing = 200f;

		static void Register()
		{
			Resources.AddPrefab("Games/dotsBoxes", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("dotsBoxes");
			root.AddComponent<AtmosRef>();
			DotsBoxesController controller = root.AddComponent<DotsBoxesController>();

			GameObject cam = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f));
			cam.AddComponent<Camera>().orthographic = true;
			Set(controller, "cam", cam.GetComponent<Camera>());
			Set(controller, "board", Make.Child(root, "Board", new Vector3(540f, 960f)).transform);
			Set(controller, "rows", 4);
			Set(controller, "columns", 4);
			Set(controller, "spacing", Spacing);
			Set(controller, "botDelay", 0.5f);

			GameObject templates = Make.Child(root, "Templates", Vector3.zero);
			// Because the templates' parent is inactive, the dot, line and box templates never
			// show or collide themselves.
			templates.SetActive(false);
			Set(controller, "dotPrefab", Piece(templates, "Dot"));

			GameObject line = Piece(templates, "Line");
			BoardLine boardLine = line.AddComponent<BoardLine>();
			Set(boardLine, "_componentSprite", line.GetComponent<SpriteRenderer>());
			GameObject trigger = Make.Child(line, "Trigger", Vector3.zero);
			// 0.8 and 0.3 of the 200 spacing give a touch box of 160 x 60.
			trigger.AddComponent<BoxCollider2D>().size = new Vector2(Spacing * 0.8f, Spacing * 0.3f);
			Set(boardLine, "_lineTrigger", trigger.AddComponent<BoardLineTrigger>());
			Set(controller, "linePrefab", boardLine);

			GameObject box = Piece(templates, "Box");
			BoardBox boardBox = box.AddComponent<BoardBox>();
			Set(boardBox, "_componentSprite", box.GetComponent<SpriteRenderer>());
			Set(controller, "boxPrefab", boardBox);

			controller.boxCompletedSFX = Clip("dotsBoxes_box");
			GameObject audio = Make.Child(root, "Audio", Vector3.zero);
			DotsBoxesAudio dotsBoxesAudio = audio.AddComponent<DotsBoxesAudio>();
			foreach (string source in new[] { "_lineCompletedSFX", "_boxCompletedSFX" })
			{
				// For "_lineCompletedSFX", Trim drops the underscore, so the child is named
				// lineCompletedSFX. Its clip keeps the underscore and is named
				// dotsBoxes_lineCompletedSFX. The untrimmed string also names the field being set.
				AudioSource audioSource = Make.Child(audio, source.Trim('_'), Vector3.zero).AddComponent<AudioSource>();
				audioSource.clip = Clip("dotsBoxes" + source);
				Set(dotsBoxesAudio, source, audioSource);
			}
			Set(dotsBoxesAudio, "_redLineSoundPitch", 1f);
			Set(dotsBoxesAudio, "_redBoxSoundPitch", 1f);
			// Blue's line and box sounds play at pitch 1.2 against red's 1, so each side's sounds
			// can be told apart.
			Set(dotsBoxesAudio, "_blueLineSoundPitch", 1.2f);
			Set(dotsBoxesAudio, "_blueBoxSoundPitch", 1.2f);
			Set(controller, "dotsBoxesAudio", dotsBoxesAudio);
			return root;
		}

		static GameObject Piece(GameObject parent, string name)
		{
			GameObject go = Make.Child(parent, name, Vector3.zero);
			go.AddComponent<SpriteRenderer>().sprite = Sprite("dotsBoxes_" + name);
			return go;
		}

		static AudioClip Clip(string name)
		{
			return AudioClip.Create(name, 4410, 1, 44100, false);
		}
	}
}

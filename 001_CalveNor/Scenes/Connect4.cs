/*
 * Registers a builder that assembles the Connect 4 game object in code. The root carries the
 * controller with its tuning values, camera and sound clips, then the board sprite with its floor
 * collider, seven column triggers, the floating and winner-line sprites, and two pin templates.
 * Build hands every piece to the controller through Make.Set by field name, so renaming a
 * controller field means renaming the string here too. Sprite and Clip give each piece a generated
 * 64x64 texture or a short clip named after it.
 */
using CalveNor.NPlayers.Connect4;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Connect 4 prefab, Games/connect4: a 7x6 board one unit a cell (bottom left corner at 0,0), its input
	/// board (connect4/InputBoard/Column0..6, taps drop a pin there), the floating pin, the winner line, and the
	/// red and blue pins the controller drops (prefabs of their own: a body that falls onto the floor or the pins below).
	/// </summary>
	static class Connect4
	{
		static void Register()
		{
			Resources.AddPrefab("Games/connect4", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("connect4");
			root.AddComponent<AtmosRef>();
			root.AddComponent<ParticleSystem>();
			ControllerConnect4 controller = root.AddComponent<ControllerConnect4>();
			controller.scoreToWin = 1;
			controller.differenceOfScoreForExtremeDifficulty = 3;
			controller.sfxSource = root.AddComponent<AudioSource>();
			Make.Set(controller, "_highlightTime", 0.5f);
			Make.Set(controller, "_pieceStartPosition", 8f);
			Make.Set(controller, "_cameraSize", 8f);
			Make.Set(controller, "_pinSpeed", 30f);
			Make.Set(controller, "_changeTurnAnimationDuration", 0.3f);
			Make.Set(controller, "_pinHitEffectSize", 1f);
			Make.Set(controller, "_waitAfterPinHitsTheBottom", 0.3f);
			Make.Set(controller, "_delayBeforeWinnerAnimation", 0.5f);
			Make.Set(controller, "_gameCamera", Make.Child(root, "Camera", new Vector3(3.5f, 4f, -10f)).AddComponent<Camera>());
			Make.Set(controller, "_pinHittingBottomSoundEffect", Clip("connect4_pin"));
			Make.Set(controller, "_highlightingColumnSoundEffect", Clip("connect4_column"));
			Make.Set(controller, "_winnerLineSoundEffect", Clip("connect4_winnerLine"));

			GameObject board = Sprite(root, "Board", new Vector3(3.5f, 3f));
			BoxCollider2D floor = Make.Child(board, "Floor", new Vector3(3.5f, -0.5f)).AddComponent<BoxCollider2D>();
			floor.size = new Vector2(7f, 1f);

			GameObject input = Make.Child(root, "InputBoard", Vector3.zero);
			// There is one trigger per column. Column c is centred at x = c + 0.5 and is 1 wide,
			// so column 0 spans x 0 to 1 and column 6 spans 6 to 7, matching the 7-unit floor.
			// Each trigger is 6 tall around y 3, which covers the six rows.
			for (int column = 0; column < 7; column++)
			{
				GameObject trigger = Make.Child(input, "Column" + column, new Vector3(column + 0.5f, 3f));
				// The project's layer settings must define a layer named InputTrigger.
				trigger.layer = LayerMask.NameToLayer("InputTrigger");
				BoxCollider2D area = trigger.AddComponent<BoxCollider2D>();
				area.size = new Vector2(1f, 6f);
				area.isTrigger = true;
			}
			Make.Set(controller, "InputBoard", input);
			Make.Set(controller, "_floatingPiece", Sprite(root, "FloatingPiece", new Vector3(3.5f, 8f)));
			GameObject winnerLine = Sprite(root, "WinnerLine", Vector3.zero);
			winnerLine.SetActive(false);
			Make.Set(controller, "_winnerLine", winnerLine);

			Make.Set(controller, "_rPiece", Pin("RedPin"));
			Make.Set(controller, "_bPiece", Pin("BluePin"));
			return root;
		}

		static Connect4Pin Pin(string name)
		{
			GameObject go = Sprite(null, name, Vector3.zero);
			go.AddComponent<Rigidbody2D>().gravityScale = 3f;
			// At radius 0.45 a pin is 0.9 across, so it fits a 1-unit column with 0.1 to spare.
			go.AddComponent<CircleCollider2D>().radius = 0.45f;
			Connect4Pin pin = go.AddComponent<Connect4Pin>();
			GameObject hit = Make.Child(go, "Hit", Vector3.zero);
			hit.SetActive(false);
			Make.Set(pin, "hitPosition", hit.transform);
			return pin;
		}

		static GameObject Sprite(GameObject parent, string name, Vector3 position)
		{
			GameObject go = Make.Child(parent, name, position);
			// The sprite uses the texture's full rect and a centred pivot. At Sprite.Create's
			// default of 100 pixels per unit, it is 0.64 units wide.
			go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(new Texture2D(64, 64) { name = "connect4_" + name }, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
			return go;
		}

		static AudioClip Clip(string name)
		{
			// 4410 samples at 44100 Hz make a 0.1 second, one-channel clip that is not streamed.
			return AudioClip.Create(name, 4410, 1, 44100, false);
		}
	}
}

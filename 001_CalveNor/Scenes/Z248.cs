/*
 * Builds the 2248 game's prefabs in code. Register adds a root builder and a block builder, and
 * Build loads the block prefab back by the path Register gives it. The root carries the shared
 * controllers, a pool, an audio manager, a camera and a Grid object that holds both the grid and
 * its block sequencer. The controller receives these, plus the undo button, two effect schemes,
 * block types, difficulty settings and sounds, through Make.Set.
 */
using System.Collections.Generic;
using CalveNor.Games.Z248;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The 2248 prefab: the controller with the game controller, sound and pool beside it, its block values, difficulty
	/// settings, the board (Grid, nodes made by the game), the block prefab, the undo button and both effect schemes.
	/// </summary>
	static class Z248
	{
		static void Register()
		{
			Resources.AddPrefab("Games/z248", Build);
			Resources.AddPrefab("Games/z248/Block", BuildBlock);
		}

		// Every value from 2 up, doubling; a join of a higher value scores more.
		static List<BlockType> Types()
		{
			List<BlockType> types = new List<BlockType>();
			// The loop runs over 2, 4, ... up to 1 << 30, which gives 30 types. Hue is log2(v)/12
			// wrapped into the range 0 to 1, so colours repeat every 12 doublings: 2 has hue 1/12,
			// 4096 wraps to 0, and 8192 shares the hue of 2. scoreInc is log2(v), so 2 scores 1
			// and 1024 scores 10.
			for (double v = 2; v <= 1 << 30; v *= 2)
				types.Add(new BlockType { value = v, color = Color.HSVToRGB((float)(System.Math.Log(v, 2) / 12 % 1), 0.6f, 0.9f), TextColor = Color.white, scoreInc = (float)System.Math.Log(v, 2) });
			return types;
		}

		static GameObject BuildBlock()
		{
			GameObject block = new GameObject("Block");
			Block b = block.AddComponent<Block>();
			block.AddComponent<BoxCollider2D>().size = new Vector2(330, 330);
			Make.Set(b, "_renderer", Make.Child(block, "Body").AddComponent<SpriteRenderer>());
			Make.Set(b, "_text", Make.Child(block, "Value").AddComponent<TextMeshPro>());
			Make.Set(b, "border", Make.Child(block, "Border", false));
			// Types() builds a fresh list on each call, so the block prefab here and the
			// controller in Build each hold their own list with the same values.
			b.types = Types();
			return block;
		}

		static Z248Controller.Scheme Scheme(GameObject root, string name)
		{
			GameObject scheme = Make.Child(root, name);
			// Each call makes a separate holder named after the scheme, so the dark and light
			// schemes get their own four effect objects. Only the merged-block and clear effects
			// carry a ParticleSystem.
			return new Z248Controller.Scheme
			{
				newHighNumber = Make.Child(scheme, "NewHighNumber", false),
				eliminationEffect = Make.Child(scheme, "EliminationEffect", false),
				mergedBlockEffect = Make.Child(scheme, "MergedBlockEffect", false).AddComponent<ParticleSystem>(),
				clearEffect = Make.Child(scheme, "ClearEffect", false).AddComponent<ParticleSystem>(),
			};
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("z248");
			root.transform.position = new Vector3(540f, 900f);
			root.AddComponent<GameController>();
			root.AddComponent<MessagesController>();
			root.AddComponent<SoundController>().profile.Add(AudioClip.Create("bubble_salida", 4410, 1, 44100, false));
			Make.Child(root, "Pool").AddComponent<ObjectPool>();
			Make.Child(root, "Audio").AddComponent<AudioManager>().numeroCanali = 2;
			Camera camera = Make.Child(root, "Camera").AddComponent<Camera>();
			// The MainCamera tag is what lets Unity's Camera.main find this camera.
			camera.gameObject.tag = "MainCamera";

			GameObject gridObject = Make.Child(root, "Grid");
			Z248Grid grid = gridObject.AddComponent<Z248Grid>();
			grid.cellSize = 140f;
			BlockSequencer sequencer = gridObject.AddComponent<BlockSequencer>();
			// The sequencer and the controller are given the same grid instance, so both act on
			// one board.
			sequencer.grid = grid;

			GameObject undo = Make.Child(root, "Undo");
			undo.transform.localPosition = new Vector3(0f, -760f);
			undo.AddComponent<Canvas>();
			PowerButton undoButton = undo.AddComponent<PowerButton>();
			undoButton.button = undo.AddComponent<JButton>();
			undoButton.button.callback.onTap.evento = new UnityEngine.Events.UnityEvent();
			undoButton.button.Activate(true);
			undoButton.button.ActivateInteraction();
			undoButton.numberValue = Make.Child(undo, "Number").AddComponent<TextMeshProUGUI>();
			undoButton.label = Make.Child(undo, "Label").AddComponent<TextMeshProUGUI>();
			undoButton.label.text = "Undo";
			undoButton.tip = Make.Child(undo, "Tip", false).AddComponent<TextMeshProUGUI>();
			undoButton.add = Make.Child(undo, "Add");
			undoButton.addNoVideo = Make.Child(undo, "AddNoVideo", false);
			undoButton.value = Make.Child(undo, "Value");
			undoButton.inactive = Make.Child(undo, "Inactive", false);
			Make.Set(undoButton, "powerIncreaseAnimation", Make.Child(undo, "IncreaseAnimation"));
			Make.Set(undoButton, "processing", Make.Child(undo, "Processing").AddComponent<JTransition>());

			Z248Controller controller = root.AddComponent<Z248Controller>();
			Make.Set(controller, "_types", Types());
			// Each step up in difficulty adds a row and a column, takes away one undo and doubles
			// the win score: easy is 7 by 5 with 3 undos and 1024, hard is 9 by 7 with 1 undo and
			// 4096.
			Make.Set(controller, "easySettings", new Z248Controller.Settings { rows = 7, columns = 5, numUndos = 3, winScore = 1024 });
			Make.Set(controller, "mediumSettings", new Z248Controller.Settings { rows = 8, columns = 6, numUndos = 2, winScore = 2048 });
			Make.Set(controller, "hardSettings", new Z248Controller.Settings { rows = 9, columns = 7, numUndos = 1, winScore = 4096 });
			Make.Set(controller, "grid", grid);
			Make.Set(controller, "blockSequencer", sequencer);
			Make.Set(controller, "blockPrefab", Resources.Load<GameObject>("Games/z248/Block").GetComponent<Block>());
			Make.Set(controller, "undoButton", undoButton);
			Make.Set(controller, "fallTimePerSq", 0.05f);
			Make.Set(controller, "darkScheme", Scheme(root, "DarkScheme"));
			Make.Set(controller, "lightScheme", Scheme(root, "LightScheme"));
			Make.Set(controller, "pianoSound", AudioClip.Create("piano", 4410, 1, 44100, false));
			Make.Set(controller, "newHighSound", AudioClip.Create("newHigh", 4410, 1, 44100, false));
			Make.Set(controller, "eliminationSound", AudioClip.Create("elimination", 4410, 1, 44100, false));
			return root;
		}
	}
}

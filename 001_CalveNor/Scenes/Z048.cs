/*
 * Builds the 2048 game's prefabs in code. Register adds three builders under resource paths. Build
 * looks up the Node and Block prefabs by the same path strings, so Register has to run before the
 * root is built. Build then wires the game manager, the undo button, a particle effect and the
 * controller, and fills in the controller's tile types, difficulty settings, screens and timings
 * field by field through Make.Set.
 */
using System.Collections.Generic;
using CalveNor.Games.Z048;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The 2048 prefab: the controller with its tile colours, difficulty settings and prefabs (node, block), the win and
	/// lose screens, the undo button, the swipe detector and the scene's game manager.
	/// </summary>
	static class Z048
	{
		static void Register()
		{
			// Build loads the Node and Block prefabs back by these exact path strings, so renaming
			// one here means renaming it there too.
			Resources.AddPrefab("Games/z048", Build);
			Resources.AddPrefab("Games/z048/Node", BuildNode);
			Resources.AddPrefab("Games/z048/Block", BuildBlock);
		}

		static GameObject BuildNode()
		{
			GameObject node = new GameObject("Node");
			node.AddComponent<Node>();
			node.AddComponent<Image>();
			return node;
		}

		static GameObject BuildBlock()
		{
			GameObject block = new GameObject("Block");
			block.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
			block.AddComponent<Canvas>();
			// The Block's image and text fields point at the components added right here, so the
			// prefab needs no further wiring.
			Block b = block.AddComponent<Block>();
			b.image = block.AddComponent<Image>();
			b.text = Make.Child(block, "Value").AddComponent<TextMeshProUGUI>();
			return block;
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("z048");
			root.AddComponent<RectTransform>();

			GameManager manager = root.AddComponent<GameManager>();
			manager.soundSource = root.AddComponent<AudioSource>();
			manager.uiPool = Make.Child(root, "UI").transform;

			Node nodePrefab = Resources.Load<GameObject>("Games/z048/Node").GetComponent<Node>();
			Block blockPrefab = Resources.Load<GameObject>("Games/z048/Block").GetComponent<Block>();

			GameObject undo = Make.Child(root, "Undo");
			undo.AddComponent<Canvas>();
			PowerButton undoButton = undo.AddComponent<PowerButton>();
			undoButton.button = undo.AddComponent<JButton>();
			// The tap callback gets a new, empty UnityEvent before the button is activated, so it
			// starts with no listeners attached.
			undoButton.button.callback.onTap.evento = new UnityEngine.Events.UnityEvent();
			undoButton.button.Activate(true);
			undoButton.button.ActivateInteraction();
			undoButton.numberValue = Make.Child(undo, "Number").AddComponent<TextMeshProUGUI>();
			undoButton.label = Make.Child(undo, "Label").AddComponent<TextMeshProUGUI>();
			undoButton.label.text = "Undo";
			undoButton.add = Make.Child(undo, "Add");
			undoButton.addNoVideo = Make.Child(undo, "AddNoVideo", false);
			undoButton.value = Make.Child(undo, "Value");
			undoButton.inactive = Make.Child(undo, "Inactive", false);
			Make.Set(undoButton, "powerIncreaseAnimation", Make.Child(undo, "IncreaseAnimation"));
			Make.Set(undoButton, "processing", Make.Child(undo, "Processing").AddComponent<JTransition>());

			GameObject particles = Make.Child(root, "NewHighNumber");
			ParticleSystem newHigh = particles.AddComponent<ParticleSystem>();
			// The new-high-number effect starts inactive; the controller receives it below as
			// _newHighNumber.
			particles.SetActive(false);

			Z048Controller controller = root.AddComponent<Z048Controller>();
			controller.swipeDetector = root.AddComponent<SwipeDetector>();
			controller.swipeDetector.tapControlsAlwaysLeadToChangeInDirection = false;
			controller.swipeDetector.detectSwipeOnlyAfterRelease = true;
			Make.Set(controller.swipeDetector, "swipeTimeThreshold", 1f);
			Make.Set(controller.swipeDetector, "increaseThresholdAsNotTouchUpAmount", 60f);
			List<BlockType> types = new List<BlockType>();
			// The loop makes twelve tile types, from 2 to 4096, doubling each step. The colour
			// blends from the pale first colour toward red by log2(v)/12: 2 goes 1/12 of the way,
			// 64 goes 6/12, and 4096 gets the full red. Values 2 and 4 get dark text, and every
			// larger value gets white text.
			for (int v = 2; v <= 4096; v *= 2)
				types.Add(new BlockType { value = v, Color = Color.Lerp(new Color(0.93f, 0.89f, 0.85f), new Color(0.93f, 0.2f, 0.1f), Mathf.Log(v, 2) / 12f), TextColor = v <= 4 ? new Color(0.47f, 0.43f, 0.4f) : Color.white });
			Make.Set(controller, "_types", types);
			Make.Set(controller, "difficultyAggressiveness", DifficultyAggressiveness.Normal);
			// Harder settings allow fewer undos and need a higher score to win: easy gives 5 undos
			// and a score of 2000, hard gives 1 undo and 10000.
			Make.Set(controller, "easySettings", new Z048Controller.Settings { numUndos = 5, winScore = 2000 });
			Make.Set(controller, "mediumSettings", new Z048Controller.Settings { numUndos = 3, winScore = 5000 });
			Make.Set(controller, "hardSettings", new Z048Controller.Settings { numUndos = 1, winScore = 10000 });
			Make.Set(controller, "_nodePrefab", nodePrefab);
			Make.Set(controller, "_blockPrefab", blockPrefab);
			Make.Set(controller, "_winScreen", Make.Child(root, "WinScreen", false));
			Make.Set(controller, "_loseScreen", Make.Child(root, "LoseScreen", false));
			Make.Set(controller, "_undoButton", undoButton);
			// Tile travel, pop-in and merge bulge each last 0.05 seconds.
			Make.Set(controller, "_travelTime", 0.05f);
			Make.Set(controller, "_newPiecePopInTime", 0.05f);
			Make.Set(controller, "_bulgeOnMergeTime", 0.05f);
			Make.Set(controller, "_newHighNumber", newHigh);
			// The merge sound is a clip created in code: 4410 samples at 44100 Hz on one channel,
			// so it is 0.1 seconds long.
			Make.Set(controller, "mergeSound", AudioClip.Create("merge", 4410, 1, 44100, false));
			return root;
		}
	}
}

/*
 * Builds the Watermelon prefab and the eleven fruit prefabs from code, and registers each builder
 * under a Games/watermelon path. Build places the play area's children around a root at 540,960
 * and passes each value to WatermelonGame through Make.Set, with the field name given as a string.
 * It then loads the fruit prefabs back by the paths Register gave them. Names, Sizes and the fruit
 * list share one index, from Cherry at 0 to Watermelon at 10, and Power wires the sweep, undo and
 * redo buttons to WatermelonGame methods by name.
 */
using System.Collections.Generic;
using CalveNor.Games.Watermelon;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Watermelon prefab: the play area (walls, top line, drop line, dotted line), eleven fruit prefabs from cherry
	/// to watermelon, the preview slots, the sweep/undo/redo buttons and the tuning the game reads, in screen units.
	/// Drop0..Drop6 mark places across the top to tap.
	/// </summary>
	static class Watermelon
	{
		/// <summary>
		/// Names and Sizes must keep the same length and order, because entry i of each describes
		/// the same fruit and BuildFruit also colours that fruit by i.
		/// </summary>
		static readonly string[] Names = { "Cherry", "Strawberry", "Grape", "Dekopon", "Persimmon", "Apple", "Pear", "Peach", "Pineapple", "Melon", "Watermelon" };
		static readonly float[] Sizes = { 72, 96, 120, 144, 180, 216, 252, 300, 348, 408, 480 };

		static void Register()
		{
			Resources.AddPrefab("Games/watermelon", Build);
			Resources.AddPrefab("Games/watermelon/Dot", () => new GameObject("Dot").AddComponent<SpriteRenderer>().gameObject);
			for (int i = 0; i < Names.Length; i++)
			{
				// A copy is needed on every pass because the lambda captures the variable, not its
				// value; capturing i itself would leave every builder reading 11 once the loop
				// ends, which is past the end of Names.
				int index = i;
				Resources.AddPrefab("Games/watermelon/" + Names[i], () => BuildFruit(index));
			}
		}

		static GameObject BuildFruit(int index)
		{
			GameObject go = new GameObject(Names[index]);
			Fruit fruit = go.AddComponent<Fruit>();
			fruit.rigidBody = go.AddComponent<Rigidbody2D>();
			fruit.rigidBody.bodyType = RigidbodyType2D.Kinematic;
			Make.Set(fruit, "collider", go.AddComponent<CircleCollider2D>());
			fruit.spriteRenderer = Make.LocalChild(go, "Sprite", Vector2.zero).AddComponent<SpriteRenderer>();
			// The hue steps by index over eleven: Cherry gets 0, Grape 2/11 ≈ 0.18 and Watermelon
			// 10/11 ≈ 0.91, so no two fruits share a hue.
			fruit.spriteRenderer.color = Color.HSVToRGB(index / 11f, 0.7f, 0.9f);
			// The false argument is the same flag that Sprite forwards as active, so the shadow
			// starts switched off; dotColor on the next line copies the fruit's colour.
			fruit.shadowSpriteRenderer = Make.LocalChild(go, "Shadow", Vector2.zero, false).AddComponent<SpriteRenderer>();
			fruit.dotColor = fruit.spriteRenderer.color;
			return go;
		}

		static BoxCollider2D Wall(GameObject root, string name, Vector2 at, Vector2 size)
		{
			BoxCollider2D wall = Make.LocalChild(root, name, at).AddComponent<BoxCollider2D>();
			wall.size = size;
			return wall;
		}

		static PowerButton Power(GameObject root, string name, Vector2 at, WatermelonGame game, string onClick)
		{
			GameObject go = Make.LocalChild(root, name, at);
			go.AddComponent<Canvas>();
			PowerButton button = go.AddComponent<PowerButton>();
			button.button = go.AddComponent<JButton>();
			// A fresh UnityEvent is made before the listener is added, and onClick is the name of
			// a WatermelonGame method, which the call sites check with nameof.
			button.button.callback.onTap.evento = new UnityEvent();
			button.button.callback.onTap.evento.AddPersistentListener(game, onClick);
			button.button.Activate(true);
			button.button.ActivateInteraction();
			button.numberValue = Make.LocalChild(go, "Number", Vector2.zero).AddComponent<TextMeshProUGUI>();
			button.label = Make.LocalChild(go, "Label", Vector2.zero).AddComponent<TextMeshProUGUI>();
			button.label.text = name;
			button.add = Make.LocalChild(go, "Add", Vector2.zero);
			button.addNoVideo = Make.LocalChild(go, "AddNoVideo", Vector2.zero, false);
			button.value = Make.LocalChild(go, "Value", Vector2.zero);
			button.inactive = Make.LocalChild(go, "Inactive", Vector2.zero, false);
			Make.Set(button, "powerIncreaseAnimation", Make.LocalChild(go, "IncreaseAnimation", Vector2.zero));
			Make.Set(button, "processing", Make.LocalChild(go, "Processing", Vector2.zero).AddComponent<JTransition>());
			return button;
		}

		static SpriteRenderer Sprite(GameObject root, string name, Vector2 at, bool active = true) => Make.LocalChild(root, name, at, active).AddComponent<SpriteRenderer>();

		static GameObject Build()
		{
			GameObject root = new GameObject("watermelon");
			root.transform.position = new Vector3(540f, 960f);
			BoxCollider2D area = root.AddComponent<BoxCollider2D>();
			area.size = new Vector2(1000f, 1400f);
			area.isTrigger = true;
			WatermelonGame game = root.AddComponent<WatermelonGame>();
			Make.LocalChild(root, "Audio", Vector2.zero).AddComponent<AudioManager>().numeroCanali = 2;
			Camera camera = Make.LocalChild(root, "Camera", Vector2.zero).AddComponent<Camera>();
			camera.gameObject.tag = "MainCamera";
			// The seven drop points span -340 to 340 in steps of 340/3 ≈ 113.3: Drop0 is at -340,
			// Drop3 at 0 and Drop6 at 340, all at height 540.
			for (int i = 0; i < 7; i++)
				Make.LocalChild(root, "Drop" + i, new Vector2(-340f + i * 340f / 3f, 540f));

			// The three difficulties set only two fields here: the out-of-bounds line drops 1150,
			// 1100, 1050 from easy to hard, and the number of preview fruits falls 3, 2, 1.
			Make.Set(game, "easySettings", new WatermelonGame.Settings { outOfBoundsTopY = 1150f, numPreviewFruits = 3 });
			Make.Set(game, "mediumSettings", new WatermelonGame.Settings { outOfBoundsTopY = 1100f, numPreviewFruits = 2 });
			Make.Set(game, "hardSettings", new WatermelonGame.Settings { outOfBoundsTopY = 1050f, numPreviewFruits = 1 });
			for (int i = 0; i < 3; i++)
			{
				// The first slot's field names have no number: i = 0 sets nextPreviewFruitParent
				// and i = 2 sets nextPreviewFruitParent3, while the objects themselves are named
				// NextPreview1 to NextPreview3.
				string suffix = i == 0 ? "" : (i + 1).ToString();
				GameObject slot = Make.LocalChild(root, "NextPreview" + (i + 1), new Vector2(-300f + i * 150f, 680f));
				Make.Set(game, "nextPreviewFruitParent" + suffix, slot);
				Make.Set(game, "nextPreviewFruitParentSpriteRenderer" + suffix, slot.AddComponent<SpriteRenderer>());
			}
			Make.Set(game, "sweepButton", Power(root, "Sweep", new Vector2(-300f, -790f), game, nameof(WatermelonGame.OnSweepSmallFruitsClick)));
			Make.Set(game, "undoButton", Power(root, "Undo", new Vector2(0f, -790f), game, nameof(WatermelonGame.OnUndoButtonClick)));
			Make.Set(game, "redoButton", Power(root, "Redo", new Vector2(300f, -790f), game, nameof(WatermelonGame.OnRedoButtonClick)));
			Make.Set(game, "reportIssueButton", Make.LocalChild(root, "ReportIssue", new Vector2(450f, -790f)).AddComponent<JButton>());
			Make.Set(game, "watermelonCreated", Make.LocalChild(root, "WatermelonCreated", new Vector2(0f, 300f)).AddComponent<JTransition>());

			GameObject fruitParent = Make.LocalChild(root, "Fruits", Vector2.zero);
			Make.Set(game, "mainCamera", camera);
			Make.Set(game, "mainParent", fruitParent);
			Make.Set(game, "linePreviewingDrop", Sprite(root, "DropLine", new Vector2(0f, 100f)));
			// The side walls are 200 wide and centred at ±510, so their inner faces are at ±410
			// with 820 between them, and each spans y -600 to 400. The floor is 1220 wide and
			// centred at -690, so its top face is at -590 and it reaches out to ±610, the walls'
			// outer faces.
			Make.Set(game, "leftWall", Wall(root, "LeftWall", new Vector2(-510f, -100f), new Vector2(200f, 1000f)));
			Make.Set(game, "rightWall", Wall(root, "RightWall", new Vector2(510f, -100f), new Vector2(200f, 1000f)));
			Make.Set(game, "bottomWall", Wall(root, "BottomWall", new Vector2(0f, -690f), new Vector2(1220f, 200f)));
			Make.Set(game, "lineShowingTop", Make.LocalChild(root, "TopLine", Vector2.zero));
			Make.Set(game, "outOfBoundsWarningCircle", Sprite(root, "Warning", Vector2.zero, false));
			Make.Set(game, "boardFull", Make.LocalChild(root, "BoardFull", Vector2.zero, false));
			Make.Set(game, "bottomEvolutionBar", Sprite(root, "EvolutionBar", new Vector2(0f, -680f)));
			VerticalDottedLine dotted = Make.LocalChild(root, "DottedLine", Vector2.zero).AddComponent<VerticalDottedLine>();
			Make.Set(dotted, "dotPrefab", Resources.Load<GameObject>("Games/watermelon/Dot").GetComponent<SpriteRenderer>());
			Make.Set(dotted, "ySpacing", 100f);
			Make.Set(dotted, "maxStartY", 2000f);
			Make.Set(dotted, "distPerSecond", 50f);
			Make.Set(dotted, "alpha", 0.5f);
			Make.Set(dotted, "topFadeInOffset", 50f);
			Make.Set(game, "verticalDottedLine", dotted);

			List<Fruit> fruits = new List<Fruit>();
			// The fruits are loaded by the same paths Register set up for them, in Names order, so
			// fruits[i] matches Sizes[i].
			foreach (string name in Names)
				fruits.Add(Resources.Load<GameObject>("Games/watermelon/" + name).GetComponent<Fruit>());
			Make.Set(game, "fruits", fruits);
			Make.Set(game, "modelFruitSizes", new List<float>(Sizes));
			Make.Set(game, "mergeEffects", new List<ParticleSystem> { Make.LocalChild(root, "MergeEffect", Vector2.zero).AddComponent<ParticleSystem>() });
			Make.Set(game, "mergeSequenceEffects", new List<ParticleSystem>());
			// Fruits and walls get separate PhysicsMaterial2D objects with the same bounciness of
			// 0.1, so either one can be tuned without changing the other.
			Make.Set(game, "fruitPhysicsMaterial", new PhysicsMaterial2D { bounciness = 0.1f });
			Make.Set(game, "wallPhysicsMaterial", new PhysicsMaterial2D { bounciness = 0.1f });
			Make.Set(game, "useOnlyCircleColliders", true);
			Make.Set(game, "initialFruitPosYOff", 150f);
			Make.Set(game, "allFruitY", 280f);
			Make.Set(game, "allFruitRowWidth", 880f);
			Make.Set(game, "allFruitDownscaleIncreasePerFruit", 0.5f);
			Make.Set(game, "initialHighestIndex", 4);
			Make.Set(game, "initialDropSpeed", -200f);
			Make.Set(game, "gravity", 200f);
			Make.Set(game, "linearDrag", 3f);
			Make.Set(game, "angularDrag", 0.05f);
			Make.Set(game, "baseWeight", 1f);
			Make.Set(game, "weightIncreasePower", 0f);
			Make.Set(game, "mergePointX", 0.5f);
			Make.Set(game, "mergePointY", 0.5f);
			Make.Set(game, "outOfBoundsBaseTimeLimit", 3f);
			Make.Set(game, "outOfBoundsLeniency", 1.5f);
			Make.Set(game, "sweepFruitsDelayPerFruit", 0.05f);
			Make.Set(game, "maxSweepsPerGame", 1);
			Make.Set(game, "limitUndosToOne", true);
			Make.Set(game, "showUndoButton", true);
			// Each clip is 4410 samples at 44100 Hz, a tenth of a second on one channel, and is
			// created under its field name.
			foreach (string clip in new[] { "newBallSound", "ballDropSound", "mergeSound", "deleteFruitSound", "rewardedSweepSound", "newHighSound", "undoSound" })
				Make.Set(game, clip, AudioClip.Create(clip, 4410, 1, 44100, false));
			return root;
		}
	}
}

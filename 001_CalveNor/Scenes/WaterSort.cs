using System.Collections.Generic;
using CalveNor.Games.WaterSort;
using UnityEngine;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Water Sort prefab, Games/waterSort: the controller with its camera, fill and tilt settings, ten bottle spots
	/// in two rows (Spots/SpotN, a level's bottle in each used one, SpotN/Bottle) and the Undo button; and the bottle,
	/// Games/waterSort/Bottle: its glass, liquid with four layers (Moving/Liquid/LayerN, bottom first), tilt points,
	/// lock segments and effects. Positions are screen pixels; a bottle is 120 by 400.
	/// </summary>
	static class WaterSort
	{
		const int Spots = 10, Layers = 4;

		static void Register()
		{
			Resources.AddPrefab("Games/waterSort", Build);
			Resources.AddPrefab("Games/waterSort/Bottle", BuildBottle);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("waterSort");
			WaterSortController controller = root.AddComponent<WaterSortController>();
			controller.cam = Make.LocalChild(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			controller.cam.orthographic = true;
			// Four layers fill a bottle; the tilt that pours it down to each, and the fill left at each tilt.
			controller.settingsForNumSegments = new WaterSortController.SettingsForNumSegments
			{
				fillAmounts = new[] { 0f, 0.25f, 0.5f, 0.75f, 1f },
				rotationValues = new[] { 0f, 55f, 70f, 85f, 100f },
				fillAmountCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(55f, 0.75f), new Keyframe(70f, 0.5f), new Keyframe(85f, 0.25f), new Keyframe(100f, 0f)),
			};
			controller.bottlePrefab = Resources.Load<GameObject>("Games/waterSort/Bottle").GetComponent<BottleController>();
			GameObject spots = Make.LocalChild(root, "Spots", Vector3.zero);
			controller.spots = new BottleSpot[Spots];
			for (int i = 0; i < Spots; i++)
				controller.spots[i] = Make.LocalChild(spots, "Spot" + i, new Vector3(140f + 200f * (i % 5), 1250f - 600f * (i / 5))).AddComponent<BottleSpot>();
			controller.undoButton = Ui("Undo", root.transform, 200f, 100f).AddComponent<Button>();
			controller.undoButton.transform.localPosition = new Vector3(540f, 200f);
			Text("Label", controller.undoButton.transform, "Undo");
			return root;
		}

		static GameObject BuildBottle()
		{
			GameObject root = new GameObject("Bottle");
			root.AddComponent<BoxCollider2D>().size = new Vector2(120f, 400f);
			BottleController bottle = root.AddComponent<BottleController>();
			GameObject moving = Make.LocalChild(root, "Moving", Vector3.zero);
			Set(bottle, "thingsThatMove", moving);
			SpriteRenderer glass = Make.LocalChild(moving, "Glass", Vector3.zero).AddComponent<SpriteRenderer>();
			glass.sprite = Sprite("watersort_bottle");
			Set(bottle, "bottleSR", glass);
			bottle.bottleMaskSR = Make.LocalChild(moving, "Liquid", Vector3.zero).AddComponent<SpriteRenderer>();
			bottle.bottleMaskSR.sprite = Sprite("watersort_bottle_mask");
			SpriteRenderer[] layers = new SpriteRenderer[Layers];
			for (int i = 0; i < Layers; i++)
			{
				layers[i] = Make.LocalChild(bottle.bottleMaskSR.gameObject, "Layer" + i, new Vector3(0f, -150f + 100f * i)).AddComponent<SpriteRenderer>();
				layers[i].sprite = Sprite("watersort_layer");
			}
			Set(bottle, "layers", layers);
			Set(bottle, "leftRotationPoint", Make.LocalChild(moving, "LeftPoint", new Vector3(-60f, 200f)).transform);
			Set(bottle, "rightRotationPoint", Make.LocalChild(moving, "RightPoint", new Vector3(60f, 200f)).transform);
			GameObject locked = Make.LocalChild(root, "Lock", Vector3.zero);
			GameObject[] segments = new GameObject[Layers];
			for (int i = 0; i < Layers; i++)
				segments[i] = Make.LocalChild(locked, "Segment" + i, new Vector3(0f, -150f + 100f * i));
			Set(bottle, "lockedContentSegmentsParent", locked);
			Set(bottle, "lockedContentSegments", segments);
			foreach (string effect in new[] { "solvedEffect", "undoEffectEmptied", "undoEffectFilled", "fillingEffectOnPour" })
				Set(bottle, effect, Make.LocalChild(root, effect, Vector3.zero).AddComponent<ParticleSystem>());
			Set(bottle, "onlyPlayNonEmptyBottlesForSolvedEffect", true);
			Set(bottle, "setColorForSolvedEffect", true);
			bottle.hideElements = new List<HideElement>();
			bottle.timeToMove = 0.15f;
			bottle.timeToMoveBack = 0.15f;
			bottle.timeToRotate = 0.25f;
			bottle.timeToRotateBack = 0.15f;
			bottle.delayBeforeStartMoveBack = 0.05f;
			return root;
		}
	}
}

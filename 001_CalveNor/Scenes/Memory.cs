/*
 * Builds the Memory game's object tree in code, and Register adds Build under Games/memory. Build
 * puts the controller on the root and wires its camera, player points, picture list and timing and
 * audio values. It also calls Card once per slot to make all 20 card objects. Fields are filled
 * either directly or by name through Set. The controller receives per-difficulty counts of 12, 16
 * and 20 alongside the full card list.
 */
using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Memory;
using UnityEngine;
using UnityEngine.Rendering;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Memory game's prefab, Games/memory: the controller with its camera, points and settings, and 20 cards face
	/// down on a 4-column table (easy and medium drop the last rows). Positions are screen pixels.
	/// </summary>
	static class Memory
	{
		/// <summary>
		/// Pictures holds one sprite per pair, so 20 cards make 10 pairs. With 4 columns the 20
		/// cards fill 5 rows, so the easy count of 12 covers the first 3 rows and medium's 16 the
		/// first 4.
		/// </summary>
		const int Columns = 4, MaxCards = 20, Pictures = MaxCards / 2;

		static void Register()
		{
			Resources.AddPrefab("Games/memory", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("memory");
			root.AddComponent<AtmosRef>();
			MemoryController controller = root.AddComponent<MemoryController>();

			// The camera sits at (540, 960), the middle of the card grid: columns run from x 210
			// to 870 and rows from y 1460 to 460, both centred on it. Its z of -10 keeps it in
			// front of the cards.
			Camera cam = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			cam.orthographic = true;
			Set(controller, "cam", cam);
			Set(controller, "redLeavePoint", Make.Child(root, "RedLeavePoint", new Vector3(540f, -300f)).transform);
			Set(controller, "blueLeavePoint", Make.Child(root, "BlueLeavePoint", new Vector3(540f, 2220f)).transform);
			controller.leftPoint = Make.Child(root, "LeftPoint", new Vector3(400f, 960f)).transform;
			controller.rightPoint = Make.Child(root, "RightPoint", new Vector3(680f, 960f)).transform;

			List<Sprite> pictures = new List<Sprite>();
			for (int i = 0; i < Pictures; i++)
				pictures.Add(Sprite("memory_picture_" + i));
			Set(controller, "pictures", pictures);

			GameObject table = Make.Child(root, "Cards", Vector3.zero);
			controller.cards = new List<MemoryCard>();
			for (int i = 0; i < MaxCards; i++)
				controller.cards.Add(Card(table, i, new Vector3(210f + 220f * (i % Columns), 1460f - 250f * (i / Columns))));

			Set(controller, "numCardsEasy", 12);
			Set(controller, "numCardsMedium", 16);
			Set(controller, "numCardsHard", 20);
			Set(controller, "cardTripTime", 0.4f);
			controller.cardFlipTime = 0.25f;
			controller.cardFlipScale = 1.15f;
			Set(controller, "timeBetweenCards", 0.05f);
			Set(controller, "cardEnterCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			Set(controller, "timeLookingFlippedCards", 2.5f);
			Set(controller, "timeToAllowTapAfterYourTurn", 0.3f);
			Set(controller, "timeBetweenFlipAndFly", 0.3f);
			Set(controller, "delayForBotToFlipCards", 0.6f);
			Set(controller, "maxCardAngle", 5f);
			Set(controller, "backgroundChangeColorTime", 0.3f);
			controller.cardsStartInMiddle = true;
			Set(controller, "scaleAfterMatch", 1.3f);
			controller.timeToGoMiddle = 0.4f;
			controller.curveToGoMiddle = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			controller.timeToLeaveScreen = 0.4f;
			controller.curveToLeaveScreen = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			// Each sound is a one-channel clip of 4410 samples at 44100 Hz, 0.1 s long, made in
			// code and named after its field.
			foreach (string clip in new[] { "cardFlyAudio", "cardFlyAfterScoreAudio", "cardFlipAudio", "scoreAudio" })
				Set(controller, clip, AudioClip.Create("memory_" + clip, 4410, 1, 44100, false));
			return root;
		}

		// A card: a tap target holding its face (front with the picture, back) and a shadow.
		static MemoryCard Card(GameObject table, int index, Vector3 position)
		{
			GameObject go = Make.Child(table, "Card" + index, position);
			go.AddComponent<BoxCollider2D>().size = new Vector2(200f, 230f);
			MemoryCard card = go.AddComponent<MemoryCard>();
			card.sortingGroup = go.AddComponent<SortingGroup>();
			// The shadow is a sibling of Face, offset by (8, -8), so changes to the face transform
			// stored as tf leave it alone.
			GameObject shadow = Make.Child(go, "Shadow", position + new Vector3(8f, -8f));
			shadow.AddComponent<SpriteRenderer>().sprite = Sprite("memory_shadow");
			GameObject face = Make.Child(go, "Face", position);
			GameObject front = Make.Child(face, "Front", position);
			front.AddComponent<SpriteRenderer>().sprite = Sprite("memory_front");
			GameObject picture = Make.Child(front, "Picture", position);
			GameObject back = Make.Child(face, "Back", position);
			back.AddComponent<SpriteRenderer>().sprite = Sprite("memory_back");
			// Every card starts face down: only the back shows, with the front and the picture
			// renderer under it hidden.
			front.SetActive(false);
			Set(card, "shadow", shadow.transform);
			Set(card, "picture", picture.AddComponent<SpriteRenderer>());
			Set(card, "front", front);
			Set(card, "back", back);
			Set(card, "tf", face.transform);
			return card;
		}
	}
}

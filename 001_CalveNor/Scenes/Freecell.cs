/*
 * Registers a builder for the FreeCell game object. Build gives the controller a camera, a face-up
 * card template with its Card component and a starting point for dealing. It then lays out the
 * free cells, one foundation per suit and eight columns, and adds a win effect, debug text, the
 * undo button, timing and sound settings. PileObject makes every pile, and FreeCell adds each free
 * cell's lock pieces. Child, CardPrefab, Sprite, Renderer and UndoButton come through the static
 * imports of Make and Solitaire.
 */
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Freecell;
using CalveNor.TwoPlayers.Solitaire;
using TMPro;
using UnityEngine;
using static CalveNor.Scenes.Make;
using static CalveNor.Scenes.Solitaire;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The FreeCell prefab, Games/freecell: the controller with its camera and settings, and the four-cell layout
	/// (Layout: free cells Free0..3, foundations Target0..3 one per suit, columns Pile0..7); the dealt cards come under
	/// Layout too, named by number and suit (1H is the ace of hearts); the undo button is UI/Undo. Positions are
	/// screen pixels; a card is 120x170.
	/// </summary>
	static class Freecell
	{
		static readonly Vector2 CardSize = new Vector2(120f, 170f);

		static void Register()
		{
			Resources.AddPrefab("Games/freecell", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("freecell");
			FreecellController controller = root.AddComponent<FreecellController>();
			Camera cam = Child(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			cam.orthographic = true;
			// Orthographic size 960 is half the view height, so the camera at y 960 sees y 0 to
			// 1920.
			cam.orthographicSize = 960f;
			controller.myCamera = cam;
			// The card template is built at 120 x 170 with FreeCell's Card as its component type.
			controller.cardPrefab = CardPrefab<TwoPlayers.Freecell.Card>(CardSize);
			controller.cardPrefabAsCard = controller.cardPrefab.GetComponent<TwoPlayers.Freecell.Card>();
			// Every card lies face up.
			controller.cardPrefab.GetComponent<CardBaseProperties>().back.SetActive(false);
			root.AddComponent<FreecellLayout>().startingPosition1 = Child(root, "Start", new Vector3(540f, 200f)).transform;

			GameObject layout = Child(root, "Layout", Vector3.zero);
			PileLayout four = layout.AddComponent<PileLayout>();
			four.freePiles = new FreePile[4];
			four.targetPiles = new TwoPlayers.Freecell.TargetPile[4];
			for (int i = 0; i < 4; i++)
			{
				// Free cells run along x 74, 207, 340, 473 and foundations along 607, 740, 873,
				// 1006, all at y 1650. The 133 step is the 120 card width plus 13.
				four.freePiles[i] = FreeCell(layout, i);
				four.targetPiles[i] = PileObject<TwoPlayers.Freecell.TargetPile>(layout, "Target" + i, new Vector3(607f + 133f * i, 1650f));
				// Foundation i takes the Suit whose enum value is i, so each of the four holds a
				// different suit.
				four.targetPiles[i].suit = (Suit)i;
				// The highlight is placed at the target's world position, the same value passed to
				// Child for the pile.
				four.targetPiles[i].highlight = Child(four.targetPiles[i].gameObject, "Highlight", four.targetPiles[i].transform.position);
				four.targetPiles[i].cardReference = new CardReference { cardBackSprite = Sprite("freecell_card_back") };
			}
			four.gamePiles = new TwoPlayers.Freecell.GamePile[8];
			for (int i = 0; i < 8; i++)
				four.gamePiles[i] = PileObject<TwoPlayers.Freecell.GamePile>(layout, "Pile" + i, new Vector3(74f + 133f * i, 1420f));
			controller.layoutWithFourFreeCells = four;

			controller.winEffectParent = Child(root, "WinEffect", new Vector3(540f, 960f));
			controller.winEffect = controller.winEffectParent.AddComponent<ParticleSystem>();
			controller.debugText = Child(root, "DebugText", Vector3.zero).AddComponent<TextMeshProUGUI>();
			GameObject ui = Child(root, "UI", Vector3.zero);
			ui.AddComponent<Canvas>();
			controller.undoButton = UndoButton(ui, controller);

			Set(controller, "verticalDistance", 45f);
			controller.verticalOffset = 120f;
			controller.horizontalDistance = 60f;
			controller.moveDuration = 0.2f;
			controller.accelerationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			controller.winAnimationDelay = 1f;
			// Five pitches centred on 1, 0.05 apart.
			controller.pitches = new[] { 0.9f, 0.95f, 1f, 1.05f, 1.1f };
			foreach (string clip in new[] { "moveCardSound", "smallMoveCardSound", "flipCardSound", "moveToTargetSound", "winGameSound", "unlockSound", "undoSound" })
				Set(controller, clip, AudioClip.Create("freecell_" + clip, 4410, 1, 44100, false));
			return root;
		}

		static T PileObject<T>(GameObject parent, string name, Vector3 position) where T : TwoPlayers.Freecell.Pile
		{
			GameObject go = Child(parent, name, position);
			T pile = go.AddComponent<T>();
			go.AddComponent<Interactable>();
			pile.background = Renderer(go, "Background", Vector3.zero, "freecell_pile");
			pile.border = Renderer(go, "Border", Vector3.zero, "freecell_pile_border");
			pile.aura = Renderer(go, "Aura", Vector3.zero, "freecell_pile_aura");
			pile.defaultColor = Color.white;
			pile.highlightColor = Color.yellow;
			return pile;
		}

		// A free cell with its lock (shown only while it waits for a video) and the lock's effects.
		static FreePile FreeCell(GameObject parent, int index)
		{
			FreePile cell = PileObject<FreePile>(parent, "Free" + index, new Vector3(74f + 133f * index, 1650f));
			cell.lockIcon = Renderer(cell.gameObject, "Lock", Vector3.zero, "freecell_lock");
			cell.lockIcon.enabled = false;
			cell.lockIconDisappearEffect = cell.lockIcon.gameObject.AddComponent<JTransition>();
			cell.unlockEffect = Child(cell.gameObject, "Unlock", cell.transform.position).AddComponent<JTransition>();
			cell.lockedContent = Child(cell.gameObject, "Locked", cell.transform.position).AddComponent<SpriteGroup2>();
			// The locked-content group holds only the lock icon's renderer.
			cell.lockedContent.spriteRendererList = new[] { cell.lockIcon };
			return cell;
		}
	}
}

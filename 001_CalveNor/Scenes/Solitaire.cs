/*
 * Builds the Klondike solitaire prefab. Build creates an orthographic camera and a camera
 * adjuster, a card prefab from CardPrefab, and under Layout the big pile with three window
 * anchors, four suit foundations and seven columns. PileObject makes each pile with background,
 * border and aura renderers and its sorting band. A canvas holds the undo button from UndoButton,
 * whose tap event is wired to the controller's OnUndoButtonClick. The controller then receives its
 * spacing, timing and other tuning values and its sound clips. UndoButton, CardPrefab and Renderer
 * are internal, so other builders can reuse them.
 */
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Solitaire;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Klondike prefab, Games/solitaire: the controller with its camera and settings, and under Layout the big pile
	/// (BigPile, with its three window anchors), the foundations Target0..3 (one per suit) and the columns Pile0..6;
	/// the dealt cards come under Layout too, named by number and suit (1H is the ace of hearts, 13S the king of
	/// spades), and the undo button UI/Undo. Positions are screen pixels; a card is 140x200.
	/// </summary>
	static class Solitaire
	{
		static readonly Vector2 CardSize = new Vector2(140f, 200f);

		static void Register()
		{
			Resources.AddPrefab("Games/solitaire", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("solitaire");
			SolitaireController controller = root.AddComponent<SolitaireController>();
			Camera cam = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			cam.orthographic = true;
			// Half the view height is 960 units, so with the camera at y 960 the view spans y 0 to
			// 1920. That is one unit a pixel on a 1920-pixel-tall screen.
			cam.orthographicSize = 960f;
			controller.myCamera = cam;
			CameraAdjuster adjuster = root.AddComponent<CameraAdjuster>();
			Set(adjuster, "myCamera", cam);
			Set(adjuster, "horizontalUnits1080", 1080f);
			Set(adjuster, "horizontalUnits2048", 1400f);

			controller.cardPrefab = CardPrefab<Card>(CardSize);
			// This is the Card component of the same prefab.
			controller.cardPrefabAsCard = controller.cardPrefab.GetComponent<Card>();
			controller.layoutParent = Make.Child(root, "Layout", Vector3.zero);
			Transform layout = controller.layoutParent.transform;

			BigPile bigPile = PileObject<BigPile>(layout, "BigPile", new Vector3(90f, 1650f), Card.BIGPILE);
			bigPile.gameObject.AddComponent<BoxCollider2D>().size = CardSize;
			Transform[] window = new Transform[3];
			for (int i = 0; i < window.Length; i++)
				window[i] = Make.Child(bigPile.gameObject, "Window" + i, new Vector3(250f + 40f * i, 1650f)).transform;
			Set(bigPile, "cardPositions", window);
			Set(bigPile, "normalSprite", Make.Child(bigPile.gameObject, "Normal", new Vector3(90f, 1650f)));
			Set(bigPile, "restartSprite", Make.Child(bigPile.gameObject, "Restart", new Vector3(90f, 1650f)));
			Set(controller, "bigPile", bigPile);

			controller.targetPiles = new TargetPile[4];
			for (int i = 0; i < 4; i++)
			{
				// Foundations sit at x 540, 690, 840 and 990. With a 150 step and 140-wide cards,
				// neighbours stand 10 apart.
				controller.targetPiles[i] = PileObject<TargetPile>(layout, "Target" + i, new Vector3(540f + 150f * i, 1650f), Card.TARGETPILE);
				// Target i gets the Suit whose underlying value is i.
				controller.targetPiles[i].suit = (Suit)i;
			}
			controller.gamePiles = new GamePile[7];
			for (int i = 0; i < 7; i++)
				controller.gamePiles[i] = PileObject<GamePile>(layout, "Pile" + i, new Vector3(90f + 150f * i, 1400f), Card.GAMEPILE);
			controller.winParticle = Make.Child(root, "WinParticle", new Vector3(540f, 960f));
			GameObject ui = Make.Child(root, "UI", Vector3.zero);
			ui.AddComponent<Canvas>();
			controller.undoButton = UndoButton(ui, controller);

			Set(controller, "verticalDistance", 50f);
			Set(controller, "hiddenDistance", 20f);
			controller.verticalOffset = 120f;
			controller.horizontalDistance = 75f;
			controller.moveDuration = 0.2f;
			controller.bigPileDuration = 0.15f;
			controller.bigPileReturnDuration = 0.2f;
			controller.accelerationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			controller.winAnimationDelay = 1f;
			controller.reachGamePile = 5;
			controller.reachTargetPile = 10;
			controller.revealCard = 5;
			controller.resetBigPile = new[] { 0, -50, -100 };
			controller.pitches = new[] { 0.95f, 1f, 1.05f };
			foreach (string clip in new[] { "moveCardSound", "flipCardSound", "moveToTargetSound", "returnToBigPileSound", "winGameSound", "undoSound" })
				Set(controller, clip, AudioClip.Create("solitaire_" + clip, 4410, 1, 44100, false));
			return root;
		}

		internal static PowerButton UndoButton(GameObject ui, MonoBehaviour controller)
		{
			GameObject go = Make.Child(ui, "Undo", new Vector3(540f, 150f));
			go.AddComponent<Image>();
			PowerButton undo = go.AddComponent<PowerButton>();
			undo.button = go.AddComponent<JButton>();
			undo.button.callback.onTap.evento = new UnityEvent();
			undo.button.callback.onRelease.evento = new UnityEvent();
			// The method is named by a string, so the compiler does not check that the
			// controller's type has OnUndoButtonClick.
			undo.button.callback.onTap.evento.AddPersistentListener(controller, "OnUndoButtonClick");
			undo.button.Activate(true);
			undo.button.ActivateInteraction();
			Vector3 at = go.transform.position;
			undo.label = Make.Child(go, "Label", at).AddComponent<TextMeshProUGUI>();
			undo.numberValue = Make.Child(go, "Number", at).AddComponent<TextMeshProUGUI>();
			undo.add = Make.Child(go, "Add", at);
			undo.addNoVideo = Make.Child(go, "AddNoVideo", at);
			undo.value = Make.Child(go, "Value", at);
			undo.inactive = Make.Child(go, "Inactive", at);
			Set(undo, "powerIncreaseAnimation", Make.Child(go, "IncreaseAnimation", at));
			Set(undo, "processing", Make.Child(go, "Processing", at).AddComponent<JTransition>());
			return undo;
		}

		/// <summary>
		/// The method is generic over the pile type, so one builder serves BigPile, TargetPile and
		/// GamePile. sortingBand goes into the pile's position field, and the three renderers load
		/// sprites named with the solitaire_pile prefix.
		/// </summary>
		static T PileObject<T>(Transform parent, string name, Vector3 position, int sortingBand) where T : Pile
		{
			GameObject go = Make.Child(parent.gameObject, name, position);
			T pile = go.AddComponent<T>();
			pile.position = sortingBand;
			pile.background = Renderer(go, "Background", Vector3.zero, "solitaire_pile");
			pile.border = Renderer(go, "Border", Vector3.zero, "solitaire_pile_border");
			pile.aura = Renderer(go, "Aura", Vector3.zero, "solitaire_pile_aura");
			pile.defaultColor = Color.white;
			pile.highlightColor = Color.yellow;
			return pile;
		}

		// The card asset: back and front (each with its drawing order), the front's number, suits, picture and border.
		internal static GameObject CardPrefab<T>(Vector2 size) where T : CardBase
		{
			GameObject go = new GameObject("Card");
			T card = go.AddComponent<T>();
			CardBaseProperties p = go.AddComponent<CardBaseProperties>();
			card.properties = p;
			p.boxCollider2D = go.AddComponent<BoxCollider2D>();
			p.boxCollider2D.size = size;
			p.back = Make.Child(go, "Back", Vector3.zero);
			p.back.AddComponent<SortingLayerEditor>();
			p.backSprite = p.back.AddComponent<SpriteRenderer>();
			// Only the back gets a sprite here; the front's own renderer starts without one.
			p.backSprite.sprite = Sprite("solitaire_card_back");
			p.front = Make.Child(go, "Front", Vector3.zero);
			p.front.AddComponent<SortingLayerEditor>();
			p.frontSprite = p.front.AddComponent<SpriteRenderer>();
			// The number sits at the front's top-left and the small suit at its top-right, each 45
			// off-centre and 75 up on the 140 x 200 card.
			p.numberSprite = Renderer(p.front, "Number", new Vector3(-45f, 75f), null);
			p.suitSmall = Renderer(p.front, "SuitSmall", new Vector3(45f, 75f), null);
			p.suitCenter = Renderer(p.front, "SuitCenter", Vector3.zero, null);
			p.border = Renderer(p.front, "Border", Vector3.zero, "solitaire_card_border");
			p.suitCharacter = Make.Child(p.front, "Character", Vector3.zero);
			p.suitCharacterSprite = p.suitCharacter.AddComponent<SpriteRenderer>();
			// Sprites loads the names prefix0 to prefix(count - 1), here 13 numbers, 4 suits and
			// 12 face pictures.
			p.numberSprites = Sprites("solitaire_number_", 13);
			p.suitSprites = Sprites("solitaire_suit_", 4);
			p.faceCards = Sprites("solitaire_face_", 12);
			p.highlightColor = Color.yellow;
			p.borderHighlightColor = Color.yellow;
			p.modernColors = new ColorSet { redColor = new Color(0.85f, 0.2f, 0.2f), blackColor = new Color(0.15f, 0.15f, 0.2f) };
			p.classicColors = new ColorSet { redColor = Color.red, blackColor = Color.black };
			return go;
		}

		static Sprite[] Sprites(string prefix, int count)
		{
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
				sprites[i] = Sprite(prefix + i);
			return sprites;
		}

		internal static SpriteRenderer Renderer(GameObject parent, string name, Vector3 localPosition, string sprite)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = localPosition;
			SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
			// A null name leaves the renderer without a sprite, which is how the front's number
			// and suit renderers are made.
			if (sprite != null)
				renderer.sprite = Sprite(sprite);
			return renderer;
		}
	}
}

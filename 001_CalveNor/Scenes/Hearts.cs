/*
 * Builds the Hearts prefab. Register links Games/hearts to Build, and Build puts a HeartsShared
 * table, an AudioSource and a HeartsGameManager on a root, with the manager pointing at the table.
 * One fx settings instance goes to both the card manager and the table, and every placement shares
 * that card manager and a card scale of 15. The order of steps matters: the hands and the pass
 * selection are made before PassUi, which links them, and the Templates holder is made before Hud
 * puts its collect templates under it. The canvas then holds the HUD, the pass UI and three
 * popups, each one stored on the table.
 */
using System.Linq;
using CalveNor.NPlayers.Hearts;
using CalveNor.NPlayers.Hearts.Core;
using CalveNor.NPlayers.Hearts.Placements;
using CalveNor.NPlayers.Hearts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Hearts prefab, Games/hearts: the table (HeartsShared with HeartsGameManager) and its camera, the four hands
	/// South (the user's, tapped), West, North and East, the dealer, trick and pass placements, the card template
	/// (Templates/Card, 60 x 90 px once laid out), and the Canvas: the HUD's player frames, the pass UI
	/// (Canvas/PassUi/Confirm) and the statistics, round and game popups (Canvas/RoundPopup|GamePopup/Next).
	/// </summary>
	static class Hearts
	{
		static void Register()
		{
			Resources.AddPrefab("Games/hearts", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("hearts");
			HeartsShared table = root.AddComponent<HeartsShared>();
			root.AddComponent<AudioSource>();
			HeartsGameManager manager = root.AddComponent<HeartsGameManager>();
			Set(manager, "table", table);
			// The camera sits at the middle of the 1080 x 1920 space, 10 units in front of the z =
			// 0 plane.
			GameObject camera = Child(root, "Camera", new Vector3(540f, 960f, -10f));
			camera.AddComponent<Camera>().orthographic = true;
			Set(table, "gameCamera", camera.GetComponent<Camera>());
			// ~0 sets every bit, so every layer counts as interactive.
			Set(table, "interactiveLayers", (LayerMask)~0);

			// CreateInstance makes a runtime object, not an asset file.
			HeartsFxSettings fx = ScriptableObject.CreateInstance<HeartsFxSettings>();
			fx.delayBetweenPlayerDeal = 0.1f;
			fx.moveCardDuration = 0.3f;
			fx.moveCardCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			fx.cardMoveSfx = new JTransition.SoundParameters { sound = new[] { AudioClip.Create("hearts_cardMove", 4410, 1, 44100, false) }, volume = 1f };
			fx.multiSfxSettings = new HeartsFxSettings.MultiSfxSettings { maxSounds = 3, delay = 0.05f, volumeWeight = 0.5f };
			HeartsCardManager cards = ScriptableObject.CreateInstance<HeartsCardManager>();
			GameObject templates = Child(root, "Templates", Vector3.zero);
			// Because Templates is inactive, the card and the collect templates under it stay
			// hidden.
			templates.SetActive(false);
			Set(cards, "cardPrefab", Card(templates));
			Set(cards, "fxSettings", fx);
			Set(table, "cardManager", cards);
			Set(table, "fxSettings", fx);

			// The arguments are the seat, the place, the rotation about z and the space between
			// cards. South gets 75 px between cards and the other seats get 20 px.
			HeartsUserHand user = Hand<HeartsUserHand>(root, cards, HsPlayerId.South, new Vector3(540f, 250f), 0f, 75f);
			Set(table, "userHand", user);
			Set(table, "leftPlayerHand", Hand<HeartsPlayerHand>(root, cards, HsPlayerId.West, new Vector3(100f, 960f), -90f, 20f));
			Set(table, "topPlayerHand", Hand<HeartsPlayerHand>(root, cards, HsPlayerId.North, new Vector3(540f, 1750f), 180f, 20f));
			Set(table, "rightPlayerHand", Hand<HeartsPlayerHand>(root, cards, HsPlayerId.East, new Vector3(980f, 960f), 90f, 20f));
			// The dealer and the trick both sit at the middle of the table.
			Set(table, "dealer", Placement<HeartsCardPlacement>(root, "Dealer", cards, new Vector3(540f, 960f)));
			Set(table, "trickPlacement", Placement<HeartsTrickPlacement>(root, "Trick", cards, new Vector3(540f, 960f)));
			// passPlacements holds exactly one placement.
			Set(table, "passPlacements", new[] { Pass<HeartsPassPlacement>(root, "Pass", cards, new Vector3(540f, 1300f)) });
			// The selection is not stored on the table; PassUi links it to the controller instead.
			HeartsPassSelection selection = Pass<HeartsPassSelection>(root, "PassSelection", cards, new Vector3(540f, 650f));
			Set(table, "trickDiscardDelay", 0.3f);
			Set(table, "secondsToShowNotification", 1f);
			Set(table, "passedCardsPresentationTime", 1f);

			GameObject canvas = Ui("Canvas", root.transform, 1080f, 1920f, typeof(Canvas));
			Set(table, "hud", Hud(canvas.transform, templates));
			Set(table, "passSelectionController", PassUi(canvas.transform, selection, user));
			Set(table, "statisticsPopup", Popup(canvas.transform, "StatisticsPopup", "Statistics"));
			// The titles keep their {0} and {1} placeholders for whatever formats them later.
			Set(table, "roundCompletePopup", Popup(canvas.transform, "RoundPopup", "Round {0} complete"));
			Set(table, "gameCompletePopup", Popup(canvas.transform, "GamePopup", "Game over: {1} wins"));
			return root;
		}

		// A card: its collider (3D, what a tap's ray meets) and a blank face.
		static HeartsCard Card(GameObject templates)
		{
			GameObject go = Child(templates, "Card", Vector3.zero);
			// With a scale of 15, the 4 x 6 collider covers 60 x 90 units.
			go.transform.localScale = Vector3.one * 15f;
			HeartsCard card = go.AddComponent<HeartsCard>();
			// The sorting group is stored on the card so that its drawing order can be changed as
			// one unit.
			card.sortingGroup = go.AddComponent<SortingGroup>();
			// The collider is 3D but only 0.1 deep, so it acts as a flat target for rays.
			go.AddComponent<BoxCollider>().size = new Vector3(4f, 6f, 0.1f);
			card.face = Child(go, "Face", Vector3.zero);
			card.face.AddComponent<SpriteRenderer>().sprite = Sprite("hearts_card");
			return card;
		}

		static T Placement<T>(GameObject root, string name, HeartsCardManager cards, Vector3 position) where T : HeartsCardPlacement
		{
			// The card scale of 15 matches the scale of the card template.
			T placement = Child(root, name, position).AddComponent<T>();
			placement.cardManager = cards;
			placement.cardScale = 15f;
			return placement;
		}

		static T Hand<T>(GameObject root, HeartsCardManager cards, HsPlayerId seat, Vector3 position, float angle, float offset) where T : HeartsPlayerHand
		{
			// The seat name (South, West, North or East) becomes the hand's object name.
			T hand = Placement<T>(root, seat.ToString(), cards, position);
			hand.transform.rotation = Quaternion.Euler(0f, 0f, angle);
			hand.playerId = seat;
			hand.cardOffset = offset;
			// Only the user's South hand is revealed.
			hand.isHandRevealed = seat == HsPlayerId.South;
			// This needs the rotation set above, because transform.up depends on it. The point
			// handed to Child lies 300 px toward the middle: South (540, 550), West (400, 960),
			// North (540, 1450), East (680, 960).
			hand.discardLoc = Child(hand.gameObject, "Discard", position + hand.transform.up * 300f).transform;
			return hand;
		}

		static T Pass<T>(GameObject root, string name, HeartsCardManager cards, Vector3 position) where T : HeartsPassPlacement
		{
			T pass = Placement<T>(root, name, cards, position);
			pass.isHandRevealed = true;
			// The three spots are 120 px apart. For Pass at (540, 1300) they fall at x 420, 540
			// and 660.
			pass.cardLocs = Enumerable.Range(0, 3).Select(i => Child(pass.gameObject, "Card" + i, position + new Vector3((i - 1) * 120f, 0f)).transform).ToArray();
			return pass;
		}

		static HeartsHudController Hud(Transform canvas, GameObject templates)
		{
			GameObject go = Ui("Hud", canvas, 1080f, 1920f);
			HeartsHudController hud = go.AddComponent<HeartsHudController>();
			// The West and East frames are vertical; the South and North ones are not.
			hud.bottomFrame = Frame(go.transform, "SouthFrame", false);
			hud.leftFrame = Frame(go.transform, "WestFrame", true);
			hud.topFrame = Frame(go.transform, "NorthFrame", false);
			hud.rightFrame = Frame(go.transform, "EastFrame", true);
			Set(hud, "_heartCollectPrefab", Transition(Ui("HeartCollect", templates.transform, 100f, 100f)));
			GameObject spade = Ui("SpadeCollect", templates.transform, 100f, 100f, typeof(CardTrickResolutionFx));
			// Its return value is not used, but it adds the JTransition that GetComponent reads
			// below, so it must run first.
			Transition(spade);
			// The banner sits inside a Swing child of the spade template.
			Ui("Banner", Ui("Swing", spade.transform).transform, 300f, 60f, typeof(PlayerNameBanner));
			Set(hud, "_spadeCollect", spade.GetComponent<JTransition>());
			// The dialogue and the announcer each get a blank text label, filled through their
			// label fields.
			hud.dialogue = Ui("Dialogue", go.transform, 600f, 100f).AddComponent<HeartsDialogue>();
			Set(hud.dialogue, "label", Text("Text", hud.dialogue.transform, ""));
			hud.announcer = Ui("Announcer", go.transform, 600f, 100f).AddComponent<HeartsAnnouncer>();
			Set(hud.announcer, "label", Text("Text", hud.announcer.transform, ""));
			return hud;
		}

		static HeartsPlayerFrame Frame(Transform parent, string name, bool vertical)
		{
			GameObject go = Ui(name, parent, 300f, 100f);
			HeartsPlayerFrame frame = go.AddComponent<HeartsPlayerFrame>();
			Set(frame, "profile", (RectTransform)Ui("Profile", go.transform, 80f, 80f, typeof(Image)).transform);
			Set(frame, "playerNameText", Text("Name", go.transform, ""));
			JTransition hearts = Transition(Ui("Hearts", go.transform, 64f, 64f));
			Set(frame, "heartsFrame", hearts);
			// The points text is a child of the hearts transition, so it scales in and out with
			// it.
			Set(frame, "heartsPointsText", Text("Points", hearts.transform, "0"));
			JTransition spades = Transition(Ui("Spades", go.transform, 64f, 64f));
			Ui("Icon", spades.transform, 64f, 64f, typeof(Image));
			Set(frame, "spadesFrame", spades);
			Set(frame, "isVertical", vertical);
			Set(frame, "order", 1f);
			Set(frame, "layoutAnimationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
			Set(frame, "resizeAnimationDuration", 0.2f);
			return frame;
		}

		static HeartsPassSelectionController PassUi(Transform canvas, HeartsPassSelection selection, HeartsUserHand user)
		{
			GameObject go = Ui("PassUi", canvas, 1080f, 1920f);
			HeartsPassSelectionController controller = go.AddComponent<HeartsPassSelectionController>();
			Set(controller, "passSelection", selection);
			Set(controller, "userHand", user);
			Set(controller, "titleTemplate", "{0}");
			Set(controller, "passLeftDescription", "Choose three cards to pass to the left");
			Set(controller, "passRightDescription", "Choose three cards to pass to the right");
			Set(controller, "passCrossDescription", "Choose three cards to pass across");
			Set(controller, "passSelectionTitleLabel", Text("Title", go.transform, ""));
			Set(controller, "passRuleDescriptionLabel", Text("Description", go.transform, ""));
			Set(controller, "noPassingTitleLabel", Text("NoPassingTitle", go.transform, "No passing: round"));
			// Each panel takes the name of the field it fills, and it starts inactive.
			foreach (string field in new[] { "underlay", "readyToPassUi", "noPassingUi" })
			{
				JTransition transition = Transition(Ui(field, go.transform, 1080f, 400f));
				transition.gameObject.SetActive(false);
				Set(controller, field, transition);
			}
			// The button calls the controller's method with this name.
			Button confirm = Button("Confirm", go.transform, controller, "OnPassConfirmationPressed");
			confirm.gameObject.SetActive(false);
			// The selection gets the same hidden confirm object as the controller, so both of them
			// work with one button.
			selection.confirmationButton = confirm.gameObject;
			return controller;
		}

		// A popup with its score table: one row per seat, its title and the Next and Restart buttons.
		static HeartsPopup Popup(Transform canvas, string name, string title)
		{
			GameObject go = Ui(name, canvas, 900f, 1200f);
			// startHiden is set on the transition that Transition returns.
			Transition(go).startHiden = true;
			HeartsPopup popup = go.AddComponent<HeartsPopup>();
			Set(popup, "titleLabel", Text("Title", go.transform, title));
			HeartsScoreTable table = go.AddComponent<HeartsScoreTable>();
			Transform rows = Ui("Rows", go.transform, 900f, 800f).transform;
			// The four rows are one per seat.
			Set(table, "_rows", Enumerable.Range(0, 4).Select(i => Row(rows, "Row" + i)).ToArray());
			Button("Next", go.transform, popup, "OnNextPressed");
			Button("Restart", go.transform, popup, "OnRestartPressed");
			return popup;
		}

		static HeartsScoreRow Row(Transform parent, string name)
		{
			GameObject go = Ui(name, parent, 900f, 150f);
			HeartsScoreRow row = go.AddComponent<HeartsScoreRow>();
			Set(row, "_background", Ui("Background", go.transform, 900f, 150f, typeof(Image)).GetComponent<Image>());
			Set(row, "_playerNameText", Text("Name", go.transform, ""));
			Set(row, "_totalPointsText", Text("Total", go.transform, ""));
			foreach (string frame in new[] { "_heartsPointFrame", "_qosPointFrame" })
			{
				// Trim removes the leading underscore, so the objects are named heartsPointFrame
				// and qosPointFrame.
				JTransition point = Transition(Ui(frame.Trim('_'), go.transform, 64f, 64f));
				Ui("Icon", point.transform, 64f, 64f, typeof(Image));
				Set(row, frame, point);
			}
			Set(row, "_heartsPointText", Text("RoundPoints", go.transform, "0"));
			Set(row, "_totalSequenceDelay", 1f);
			return row;
		}

		// A transition that scales in and out in 0.2 s.
		static JTransition Transition(GameObject go)
		{
			JTransition transition = go.AddComponent<JTransition>();
			// Entry and exit are both turned on. Each gets its own FullAnimation object, so
			// changing one leaves the other as it is.
			transition.ENTRY = transition.EXIT = true;
			transition.entryAnimation = new JTransition.FullAnimation { SCALE = true, scale = new JTransition.ScaleAnimation { parameters = new AnimationParameters { duration = 0.2f } } };
			transition.exitAnimation = new JTransition.FullAnimation { SCALE = true, scale = new JTransition.ScaleAnimation { parameters = new AnimationParameters { duration = 0.2f } } };
			return transition;
		}
	}
}

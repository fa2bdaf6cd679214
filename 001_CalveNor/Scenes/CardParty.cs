/*
 * Builds the Card Party prefab and its pooled card in code. Build makes the card area first
 * (sound, animator, card controller, piles and hands), then the HUD, then the game controller. Set
 * wires them together: the HUD and the game hold each other, both hold the card controller, and
 * the root's offline controller holds the game. The card controller's card prefab and settings
 * come from loading Games/cardParty/Card, which BuildCard supplies.
 */
using System.Collections.Generic;
using CalveNor.NPlayers.CardParty;
using CalveNor.NPlayers.CardParty.Cards;
using CalveNor.NPlayers.CardParty.Core;
using CalveNor.NPlayers.CardParty.Hud;
using CalveNor.NPlayers.CardParty.StagingShared.Cards;
using CalveNor.NPlayers.Hearts;
using CalveNor.SyviRex.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Card Party prefab, Games/cardParty: the cards (draw pile, discard pile, the user's hand at the bottom, the
	/// computer players' hands above), the HUD (turn, colour buttons, notice, points) and the game controller with its
	/// camera and player profiles; Games/cardParty/Card is the pooled card. Positions are screen pixels.
	/// </summary>
	static class CardParty
	{
		/// <summary>
		/// The number of player hands, Seat0 to Seat3.
		/// </summary>
		const int Seats = 4;

		static void Register()
		{
			// Both paths are registered together because Build loads the Card prefab by its path.
			Resources.AddPrefab("Games/cardParty", Build);
			Resources.AddPrefab("Games/cardParty/Card", BuildCard);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("cardParty");
			// The offline controller gets the game controller only at the end, once that exists.
			CardPartyOfflineController offline = root.AddComponent<CardPartyOfflineController>();

			// The cards come first, so their hands are awake when the game controller turns them off
			GameObject cards = Child(root, "Cards");
			// The AudioSource shares the Cards object with CardSoundFx, whose move sound is one
			// tenth-second clip at full volume.
			cards.AddComponent<AudioSource>();
			Set(cards.AddComponent<CardSoundFx>(), "cardMoveSfx", new JTransition.SoundParameters { sound = new[] { AudioClip.Create("cardParty_move", 4410, 1, 44100, false) }, volume = 1f });
			CardPartyCardAnimator animator = cards.AddComponent<CardPartyCardAnimator>();
			animator.CardSettings = ScriptableObject.CreateInstance<CardSettings>();
			CardPartyCardController cardController = cards.AddComponent<CardPartyCardController>();
			// The draw and discard piles sit at the screen's middle height, 280 pixels apart
			// around x 540. The draw pile's 80 x 120 collider matches a card's.
			CardPartyDrawPile drawPile = LocalChild(cards, "DrawPile", new Vector3(400f, 960f)).AddComponent<CardPartyDrawPile>();
			drawPile.gameObject.AddComponent<CardPartyCardLayout>();
			drawPile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80f, 120f);
			// Three child cards make up the pile.
			GameObject[] pileCards = new GameObject[3];
			for (int i = 0; i < pileCards.Length; i++)
				pileCards[i] = Child(drawPile.gameObject, "PileCard" + i);
			Set(drawPile, "_pileCards", pileCards);
			Set(cardController, "_drawPile", drawPile);
			Set(cardController, "_discardPile", LocalChild(cards, "DiscardPile", new Vector3(680f, 960f)).AddComponent<CardPartyDiscardPile>());
			GameObject userHand = LocalChild(cards, "UserHand", new Vector3(540f, 300f));
			// Only the user's hand layout is set to reveal cards; the others keep their default.
			userHand.AddComponent<CardPartyCardLayout>().revealed = true;
			Set(cardController, "_userHand", userHand.AddComponent<CardPartyUserHand>());
			CardPartyPlayerHand[] hands = new CardPartyPlayerHand[Seats];
			for (int i = 0; i < Seats; i++)
				hands[i] = Hand(cards, "Seat" + i, new Vector3(540f, i == 0 ? 300f : 1100f + 200f * i));
			Set(cardController, "_playerHands", hands);
			Set(cardController, "_presentationHand", Hand(cards, "Presentation", new Vector3(540f, 600f)));
			// The shuffler hand sits on the draw pile's spot.
			Set(cardController, "_shufflerHand", Hand(cards, "Shuffler", new Vector3(400f, 960f)));
			CardPartyCard cardPrefab = Resources.Load<GameObject>("Games/cardParty/Card").GetComponent<CardPartyCard>();
			Set(cardController, "_cardPrefab", cardPrefab);
			// The controller gets the Settings object of the loaded card rather than a new one.
			Set(cardController, "_cardSettings", cardPrefab.Settings);

			// The HUD
			GameObject hud = Ui("Hud", root.transform, 1080f, 1920f, typeof(Canvas));
			CardPartyHudController hudController = hud.AddComponent<CardPartyHudController>();
			Set(hudController, "_turnText", Text("Turn", hud.transform, ""));
			GameObject suits = Ui("Suits", hud.transform, 800f, 200f);
			foreach (CpSuit suit in new[] { CpSuit.Red, CpSuit.Yellow, CpSuit.Green, CpSuit.Blue })
				Ui(suit.ToString(), suits.transform).AddComponent<Button>().onClick.AddPersistentListener(hudController, "SelectSuit", (int)suit);
			Set(hudController, "_suitButtons", suits);
			// The notifier and the score panel each read the text component on their own object.
			CardPartyNotifier notifier = Text("Notice", hud.transform, "").gameObject.AddComponent<CardPartyNotifier>();
			Set(notifier, "_text", notifier.GetComponent<TMP_Text>());
			Set(hudController, "_notifier", notifier);
			CardPartyScorePanel score = Text("Score", hud.transform, "").gameObject.AddComponent<CardPartyScorePanel>();
			Set(score, "_text", score.GetComponent<TMP_Text>());
			Set(hudController, "_scorePanel", score);
			Set(hudController, "_cardController", cardController);

			// The game
			GameObject controllerObject = Child(root, "Controller");
			CardPartyGameController game = controllerObject.AddComponent<CardPartyGameController>();
			Camera cam = LocalChild(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			cam.orthographic = true;
			Set(game, "_camera", cam);
			// Profiles holding the user's name and four computer names, created at runtime.
			HeartsPlayerProfiles profiles = ScriptableObject.CreateInstance<HeartsPlayerProfiles>();
			Set(profiles, "userName", "You");
			Set(profiles, "npcNames", new[] { "Anna", "Ben", "Cleo", "Dario" });
			Set(game, "_playerProfiles", profiles);
			Set(game, "_hudController", hudController);
			Set(game, "_cardController", cardController);
			// A mask of 1 has only bit 0 set, so only layer 0, Unity's Default layer, counts as
			// interactive.
			Set(game, "_interactiveLayers", (LayerMask)1);
			// Computer turns pause between 0.3 and 0.6 seconds.
			Set(game, "_cpuPlayerTurnPauseMin", 0.3f);
			Set(game, "_cpuPlayerTurnPauseMax", 0.6f);
			Set(game, "_gameOverPauseSeconds", 1f);
			Set(hudController, "_gameController", game);
			Set(offline, "_gameController", game);
			return root;
		}

		/// <summary>
		/// A hand is a layout and a CardPartyPlayerHand on one new child.
		/// </summary>
		static CardPartyPlayerHand Hand(GameObject parent, string name, Vector3 position)
		{
			GameObject go = LocalChild(parent, name, position);
			go.AddComponent<CardPartyCardLayout>();
			return go.AddComponent<CardPartyPlayerHand>();
		}

		// A card: a tap target with its front (colour, rank, action and wild faces) and back
		static GameObject BuildCard()
		{
			GameObject go = new GameObject("Card");
			CardPartyCard card = go.AddComponent<CardPartyCard>();
			card.CardSortingGroup = go.AddComponent<SortingGroup>();
			card.cardCollider = go.AddComponent<BoxCollider2D>();
			card.cardCollider.size = new Vector2(80f, 120f);
			Set(card, "baseScale", 1f);
			card.front = Child(go, "Front");
			card.back = Child(go, "Back");
			card.back.AddComponent<SpriteRenderer>().sprite = Sprite("cardParty_back");
			card.coverTransition = Child(go, "Cover", false).AddComponent<JTransition>();
			// One text or picture per face stands for each of its parts
			card.SuitColor = Renderer(card.front, "Suit");
			TextMeshPro rank = Child(card.front, "Rank").AddComponent<TextMeshPro>();
			card.RankRoot = rank.gameObject;
			// Top, bottom and centre rank are one TextMeshPro, so text written through any of them
			// changes the object all three share.
			card.RankTop = card.RankBottom = card.RankCenter = rank;
			card.ReverseCenter = Renderer(card.front, "Reverse");
			card.ReverseRoot = card.ReverseCenter.gameObject;
			// All four skip fields point at the same renderer, as do the four wild colour fields
			// below.
			card.SkipCenter = card.SkipSlash = card.SkipTopBackground = card.SkipBottomBackground = Renderer(card.front, "Skip");
			card.SkipRoot = card.SkipCenter.gameObject;
			card.Take2Center = Child(card.front, "Take2").AddComponent<TextMeshPro>();
			card.Take2Center.text = "+2";
			card.Take2Root = card.Take2Center.gameObject;
			card.Take4Center = Child(card.front, "Take4").AddComponent<TextMeshPro>();
			card.Take4Center.text = "+4";
			card.Take4Root = card.Take4Center.gameObject;
			SpriteRenderer wild = Renderer(card.front, "Wild");
			card.WildRoot = wild.gameObject;
			card.WildRedRenderer = card.WildYellowRenderer = card.WildGreenRenderer = card.WildBlueRenderer = wild;
			card.WildBackgrounds = new[] { wild };
			card.LastCardFx = Child(go, "LastCardFx", false);
			card.SelectColorFx = Child(go, "SelectColorFx", false);
			// Each card gets its own settings instance; Build passes the loaded card's instance on
			// to the card controller.
			card.Settings = ScriptableObject.CreateInstance<CardPartyCardSettings>();
			return go;
		}

		/// <summary>
		/// Makes a child named after the part and gives it the sprite cardParty_ plus that name, so
		/// Suit uses cardParty_Suit.
		/// </summary>
		static SpriteRenderer Renderer(GameObject parent, string name)
		{
			SpriteRenderer renderer = Child(parent, name).AddComponent<SpriteRenderer>();
			renderer.sprite = Sprite("cardParty_" + name);
			return renderer;
		}
	}
}

/*
 * Builds the Ludo prefab. Build sets the LudoController's timings, sounds, dice, effects, buttons
 * and texts, then lays out the board. It places a 52-slot ring, and for each colour in the Colours
 * order it adds a six-slot path, a locked slot with four places, four pieces and a dice place,
 * which go into that colour's controller fields. Only after that loop does it close the ring's
 * nextSlot links. Last, it fills the lists of objects to hide in two- and three-player games.
 */
using System.Collections.Generic;
using CalveNor.NPlayers.Ludo;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Ludo prefab, Games/ludo, in screen pixels: a ring of 52 slots (Board/Slot0..51) on a square round the middle,
	/// red's side along the bottom, then green, blue (top) and yellow; each colour's start slot is 1 past its corner, safe
	/// like the star 8 further on, and the slot before its corner is its bridge into its own path (Board/RedPath0..5, the
	/// last the end). Per colour: a locked area (RedLocked with four places), four pieces (Pieces/Red0..3), a dice place
	/// (RedDice) and a ring; the one Dice moves to the player's place and a tap on it rolls.
	/// </summary>
	static class Ludo
	{
		/// <summary>
		/// The three arrays are read together by index k, so index 0 is red in each.
		/// </summary>
		static readonly Player[] Colours = { Player.Red, Player.Green, Player.Blue, Player.Yellow };
		static readonly Vector3[] LockedAt = { new Vector3(300f, 250f), new Vector3(780f, 250f), new Vector3(780f, 1670f), new Vector3(300f, 1670f) };
		/// <summary>
		/// Each colour's dice place is the matching entry here, beside its locked area from
		/// LockedAt.
		/// </summary>
		static readonly Vector3[] DiceAt = { new Vector3(540f, 250f), new Vector3(960f, 250f), new Vector3(540f, 1670f), new Vector3(120f, 1670f) };

		static void Register()
		{
			Resources.AddPrefab("Games/ludo", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("ludo");
			root.AddComponent<AtmosRef>();
			LudoController c = root.AddComponent<LudoController>();
			c.mainCamera = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			c.mainCamera.orthographic = true;
			c.delayAfterGameEnd = 1f;
			c.delayToShowButtonAtStart = 0.5f;
			c.delayToShowButtonAtTurnChange = 0.2f;
			c.delayAfterThirdSix = 0.5f;
			c.delayBotTurn = 0.5f;
			c.diceRollDuration = 0.4f;
			c.delayBetweenDiceAndMove = 0.2f;
			c.diceRadius = 80f;
			c.chanceOf6WithAllLocked = 0.3f;
			c.redSlotColor2PG = new Color(1f, 0.6f, 0.6f);
			c.blueSlotColor2PG = new Color(0.6f, 0.7f, 1f);
			// Each bot curve is flat across 0 to 200 at 0.3, 0.6 or 0.95.
			c.botEasyCurve = AnimationCurve.Constant(0f, 200f, 0.3f);
			c.botMediumCurve = AnimationCurve.Constant(0f, 200f, 0.6f);
			c.botHardCurve = AnimationCurve.Constant(0f, 200f, 0.95f);
			c.moveSound = Clip("move");
			c.diceSound = Clip("dice");
			c.diceSixSound = Clip("diceSix");
			c.unlockPieceSound = Clip("unlockPiece");
			c.unlockPadlockSound = Clip("unlockPadlock");
			c.winSound = Clip("win");
			c.killSound = Clip("kill");
			c.successSound = new AudioClipWithVolume { audioClip = Clip("success"), volume = 1f };
			// The dice starts at red's dice place.
			c.dice = Sprite(root, "Dice", DiceAt[0]).transform;
			c.killEffectTransform = Make.Child(root, "KillEffect", Vector3.zero).transform;
			c.killEffect = c.killEffectTransform.gameObject.AddComponent<ParticleSystem>();
			c.padlockEffectTransform = Make.Child(root, "PadlockEffect", Vector3.zero).transform;
			c.padlockEffect = c.padlockEffectTransform.gameObject.AddComponent<ParticleSystem>();
			Make.Set(c, "onePieceToEndEffect", Make.Child(root, "OnePieceToEndEffect", Vector3.zero).AddComponent<ParticleSystem>());
			Make.Set(c, "debugInfoText", Make.Child(root, "Info", new Vector3(540f, 1800f)).AddComponent<TextMeshProUGUI>());
			c.topButton = Button(root, "TopButton", new Vector3(540f, 1780f));
			c.bottomButton = Button(root, "BottomButton", new Vector3(540f, 140f));
			c.topTextObject = Make.Child(root, "TopText", new Vector3(540f, 1740f), false);
			c.topTextObject.AddComponent<TextMeshPro>().text = "Tap the dice";
			c.bottomTextObject = Make.Child(root, "BottomText", new Vector3(540f, 100f), false);
			c.bottomTextObject.AddComponent<TextMeshPro>().text = "Tap the dice";

			// The ring, then each colour's own path from its bridge toward the middle.
			GameObject board = Make.Child(root, "Board", Vector3.zero);
			Slot[] ring = new Slot[52];
			for (int i = 0; i < 52; i++)
			{
				int side = i / 13, off = i % 13;
				// side = i / 13 picks the edge and off = i % 13 the step along it. For example, i
				// = 0 gives (72, 492), i = 13 gives (1008, 492), i = 26 gives (1008, 1428) and i =
				// 51 gives (72, 564).
				Vector3 at = side == 0 ? new Vector3(72f + off * 72f, 492f) : side == 1 ? new Vector3(1008f, 492f + off * 72f) : side == 2 ? new Vector3(1008f - off * 72f, 1428f) : new Vector3(72f, 1428f - off * 72f);
				ring[i] = NewSlot(board, "Slot" + i, at);
				// off 1 is each side's start slot and off 9 lies 8 beyond it.
				ring[i].isSafePlace = off == 1 || off == 9;
			}
			List<GameObject>[] hide = { new List<GameObject>(), new List<GameObject>() };
			GameObject pieces = Make.Child(root, "Pieces", Vector3.zero);
			for (int k = 0; k < 4; k++)
			{
				Player player = Colours[k];
				string name = player.ToString();
				// The bridge for red is slot 51, for green 12, for blue 25 and for yellow 38: the
				// last slot before each next side.
				Slot bridge = ring[(k * 13 + 51) % 52];
				bridge.isBridge = true;
				Slot last = null;
				for (int j = 0; j < 6; j++)
				{
					// t runs from 1/7 to 6/7, so the six slots fall evenly between the bridge and
					// the centre without reaching the centre.
					Slot slot = NewSlot(board, name + "Path" + j, Vector3.Lerp(bridge.transform.position, new Vector3(540f, 960f), (j + 1) / 7f));
					slot.isColored = true;
					slot.player = player;
					// The pitch rises from 1.0 on the first path slot to 1.5 on the last.
					slot.pitch = 1f + j * 0.1f;
					slot.isFinal = j == 5;
					// The bridge reaches its path through nextColoredSlot and keeps nextSlot for
					// the ring. The final slot gets no nextSlot.
					if (last == null)
						bridge.nextColoredSlot = slot;
					else
						last.nextSlot = slot;
					last = slot;
				}
				Slot locked = NewSlot(root, name + "Locked", LockedAt[k]);
				Transform[] places = new Transform[4];
				for (int p = 0; p < 4; p++)
					places[p] = Make.Child(locked.gameObject, "Place" + p, LockedAt[k] + new Vector3(p % 2 == 0 ? -50f : 50f, p < 2 ? -50f : 50f)).transform;
				Piece[] own = new Piece[4];
				for (int p = 0; p < 4; p++)
					own[p] = NewPiece(pieces, name + p, player, places);
				GameObject dicePlace = Make.Child(root, name + "Dice", DiceAt[k]);
				GameObject diceEffect = Make.Child(dicePlace, "Effect", DiceAt[k], false);
				GameObject colourRing = Make.Child(locked.gameObject, "Ring", LockedAt[k], false);
				// The start slots are 1, 14, 27 and 40.
				Slot start = ring[k * 13 + 1];
				switch (player)
				{
					case Player.Red: c.redStart = start; c.redLocked = locked; c.redPieces = own; c.redDice = dicePlace.transform; c.redDiceEffect = diceEffect; c.redRing = colourRing; break;
					case Player.Green: c.greenStart = start; c.greenLocked = locked; c.greenPieces = own; c.greenDice = dicePlace.transform; c.greenDiceEffect = diceEffect; c.greenRing = colourRing; break;
					case Player.Blue: c.blueStart = start; c.blueLocked = locked; c.bluePieces = own; c.blueDice = dicePlace.transform; c.blueDiceEffect = diceEffect; c.blueRing = colourRing; break;
					default: c.yellowStart = start; c.yellowLocked = locked; c.yellowPieces = own; c.yellowDice = dicePlace.transform; c.yellowDiceEffect = diceEffect; c.yellowRing = colourRing; break;
				}
				// Green and yellow stay out of a game of two, yellow out of a game of three.
				if (player == Player.Green || player == Player.Yellow)
				{
					// Hiding the locked slot also hides its places and its ring, which are its
					// children.
					List<GameObject> gone = new List<GameObject> { locked.gameObject, dicePlace };
					foreach (Piece piece in own)
						gone.Add(piece.gameObject);
					hide[0].AddRange(gone);
					if (player == Player.Yellow)
						hide[1].AddRange(gone);
				}
			}
			for (int i = 0; i < 52; i++)
				ring[i].nextSlot = ring[(i + 1) % 52];
			c.objectsToHideIn2P = hide[0].ToArray();
			c.objectsToHideIn3P = hide[1].ToArray();
			// A four-player game hides nothing.
			c.objectsToHideIn4P = new GameObject[0];
			return root;
		}

		static Slot NewSlot(GameObject parent, string name, Vector3 at)
		{
			Slot slot = Sprite(parent, name, at).AddComponent<Slot>();
			slot.sprite = slot.GetComponent<SpriteRenderer>();
			// Each slot starts with an empty list of the pieces on it.
			slot.currentPieces = new List<Piece>();
			return slot;
		}

		static Piece NewPiece(GameObject parent, string name, Player player, Transform[] places)
		{
			// All four pieces start at places[0], and piecePositions holds all four places.
			GameObject go = Make.Child(parent, name, places[0].position);
			Piece piece = go.AddComponent<Piece>();
			piece.player = player;
			piece.radius = 40f;
			piece.moveDuration = 0.1f;
			piece.moveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			// The jump rises to 20 at the midpoint and drops back to 0.
			piece.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 20f), new Keyframe(1f, 0f));
			piece.transitionSpeed = 3000f;
			piece.visual = Sprite(go, "Visual", places[0].position).transform;
			piece.spriteRenderer = piece.visual.GetComponent<SpriteRenderer>();
			piece.piecePositions = places;
			piece.interactEffect = Make.Child(go, "InteractEffect", places[0].position, false);
			piece.winParticle = Make.Child(go, "WinParticle", places[0].position).AddComponent<ParticleSystem>();
			return piece;
		}

		static Bottone Button(GameObject parent, string name, Vector3 at)
		{
			Bottone button = Make.Child(parent, name, at).AddComponent<Bottone>();
			button.elementi = new List<Bottone.Elemento>();
			// The button starts inactive, with an empty elementi list.
			button.gameObject.SetActive(false);
			return button;
		}

		static GameObject Sprite(GameObject parent, string name, Vector3 at)
		{
			GameObject go = Make.Child(parent, name, at);
			// The sprite name is ludo_ plus the object name, for example ludo_Slot12 or
			// ludo_RedPath0.
			go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("ludo_" + name);
			return go;
		}

		static AudioClip Clip(string name)
		{
			return AudioClip.Create("ludo_" + name, 4410, 1, 44100, false);
		}
	}
}

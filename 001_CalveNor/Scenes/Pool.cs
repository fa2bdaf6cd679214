/*
 * Builds the pool game in code. Register adds the Games/pool builder and three sound assets, each
 * made by a lambda when asked for. Build fills the controller with its camera and a table whose
 * touches call OnKeep, OnDrag and OnRelease. It adds cushions, six pocket triggers, nine balls, an
 * aiming preview, two lines, UI managers and the seats, through Cushion, Ball, Seat, Line, Text
 * and Clip. One bounce material is shared by cushions and balls.
 */
using System.Collections.Generic;
using CalveNor.FourPlayers.Pool;
using CalveNor.FourPlayers.Pool.UI;
using CalveNor.Shared.Managers;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The pool prefab, Games/pool: a 6x10 table round the origin (Tavolo, a touch anywhere aims: pull back from the cue
	/// ball and release to shoot), its cushions, six pockets (Buche/Buca0..5, the two bottom corners first), the balls
	/// (Palline: White at 0,-3, Black, three Red and three Blue, half a unit wide), and the seats (Player1 Red at the
	/// bottom; Player2 or Cpu Blue at the top) with their score texts and power bars.
	/// </summary>
	static class Pool
	{
		static void Register()
		{
			Resources.AddPrefab("Games/pool", Build);
			// Each foreach pass has its own id variable, so every lambda builds the clip for its
			// own name rather than the last one.
			foreach (string id in new[] { "BilliardEnter", "BilliardWrong", "billiardShot" })
				Resources.AddAsset("Sounds/" + id, () => Clip(id));
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("pool");
			root.AddComponent<AtmosRef>();
			ControllerPool c = root.AddComponent<ControllerPool>();
			c.differenceOfScoreForExtremeDifficulty = 3;
			c.mainCamera = Make.Child(root, "Camera", new Vector3(0f, 0f, -10f)).AddComponent<Camera>();
			c.suonoPallaInBuca = Clip("pool_pocket");
			c.layerMaskTraiettoria = ~0;

			GameObject table = Make.Child(root, "Tavolo", Vector3.zero);
			c.containerTavollo = table.transform;
			// The felt collider is only a trigger, so balls pass over it; the cushions are what
			// stop them.
			BoxCollider2D felt = table.AddComponent<BoxCollider2D>();
			felt.size = new Vector2(6f, 10f);
			felt.isTrigger = true;
			Touchable touch = table.AddComponent<Touchable>();
			touch.dontRequirePressesToBeOnGameObject = true;
			touch.telecamera = c.mainCamera;
			// onDrag is created here before its listener is added. onKeep and onRelease are
			// reached on the Touchable itself.
			touch.eventiTocco = new EventiTocco { onDrag = new EventoTocco() };
			touch.onKeep.AddPersistentListener(c, "OnKeep");
			touch.eventiTocco.onDrag.AddPersistentListener(c, "OnDrag");
			touch.onRelease.AddPersistentListener(c, "OnRelease");
			PhysicsMaterial2D bounce = new PhysicsMaterial2D("pool_bounce") { bounciness = 0.9f };
			// Each cushion is 1 unit thick and centred half a unit outside the felt. SpondaSud at
			// y -5.5 spans -6 to -5, and SpondaOvest at x -3.5 spans -4 to -3. Their inner faces
			// meet the felt's edges at ±3 and ±5, and the 7 and 12 lengths close the corners.
			Cushion(table, "SpondaSud", new Vector3(0f, -5.5f), new Vector2(7f, 1f), bounce);
			Cushion(table, "SpondaNord", new Vector3(0f, 5.5f), new Vector2(7f, 1f), bounce);
			Cushion(table, "SpondaOvest", new Vector3(-3.5f, 0f), new Vector2(1f, 12f), bounce);
			Cushion(table, "SpondaEst", new Vector3(3.5f, 0f), new Vector2(1f, 12f), bounce);

			GameObject pockets = Make.Child(root, "Buche", Vector3.zero);
			c.pockets = new List<BilliardPocket>();
			// Pockets sit on the felt's edges at x ±3: the corners at y ±5 and the middle of each
			// long side at y 0, each 0.35 in radius.
			Vector3[] spots = { new Vector3(-3f, -5f), new Vector3(3f, -5f), new Vector3(-3f, 0f), new Vector3(3f, 0f), new Vector3(-3f, 5f), new Vector3(3f, 5f) };
			for (int i = 0; i < spots.Length; i++)
			{
				GameObject go = Make.Child(pockets, "Buca" + i, spots[i]);
				CircleCollider2D hole = go.AddComponent<CircleCollider2D>();
				hole.radius = 0.35f;
				hole.isTrigger = true;
				BilliardPocket pocket = go.AddComponent<BilliardPocket>();
				pocket.controllerPool = c;
				c.pockets.Add(pocket);
			}
			// The first pocket, bottom left, is the starting currentPocket.
			c.currentPocket = c.pockets[0];

			GameObject balls = Make.Child(root, "Palline", Vector3.zero);
			c.containerPalline = balls.transform;
			// White sits at (0, -3), the same spot as TriggerPallaBianca and the preview ghost
			// below.
			Ball<BilliardWhite>(balls, "White", BilliardType.White, new Vector3(0f, -3f), bounce);
			Ball<Billiard>(balls, "Black", BilliardType.Black, new Vector3(0f, 2f), bounce);
			// The red and blue spots mirror each other across x = 0, so each colour's balls are
			// the same distance from the cue ball.
			Vector3[] reds = { new Vector3(-2f, -1f), new Vector3(-2f, 3f), new Vector3(1.5f, 1f) };
			Vector3[] blues = { new Vector3(2f, -1f), new Vector3(2f, 3f), new Vector3(-1.5f, 1f) };
			for (int i = 0; i < 3; i++)
			{
				Ball<Billiard>(balls, "Red" + i, BilliardType.Red, reds[i], bounce);
				Ball<Billiard>(balls, "Blue" + i, BilliardType.Blue, blues[i], bounce);
			}
			c.triggerPallaBianca = Make.Child(root, "TriggerPallaBianca", new Vector3(0f, -3f)).transform;
			GameObject ghost = Make.Child(root, "Previsualizzazione", new Vector3(0f, -3f));
			ghost.transform.localScale = Vector3.one * 0.5f;
			// The preview is a Billiard of type White at ball scale, but it gets no Rigidbody2D or
			// collider here.
			c.billiardPrevisualization = ghost.AddComponent<Billiard>();
			c.billiardPrevisualization.billiardType = BilliardType.White;
			c.inputLine = Line(root, "InputLine");
			c.trajectoryLine = Line(root, "TrajectoryLine");

			GameObject ui = Make.Child(root, "UI", Vector3.zero);
			c.pocketOutcome = Text(ui, "PocketOutcome", "");
			c.pocketResultText = Text(ui, "PocketResult", "");
			c.currentInputFeedback = Make.Child(ui, "InputFeedback", new Vector3(0f, -3f)).AddComponent<InputFeedback>();
			AdvancedNotificationsManager notifications = Make.Child(ui, "Notification", Vector3.zero).AddComponent<AdvancedNotificationsManager>();
			notifications.text = Text(notifications.gameObject, "Text", "");
			notifications.messages.Add(new AdvancedNotificationsMessage { description = "Tornerai giocherai alla roulette." });
			// The notification starts inactive, and so do both 2v2 point texts below.
			notifications.gameObject.SetActive(false);
			c.advancedNotificationsManager = notifications;
			PointManager points = Make.Child(ui, "Points2v2", Vector3.zero).AddComponent<PointManager>();
			points.pointsA = Text(points.gameObject, "A", "");
			points.pointsB = Text(points.gameObject, "B", "");
			points.pointsA.gameObject.SetActive(false);
			points.pointsB.gameObject.SetActive(false);
			c.pointManager = points;
			c.endGameManager = root.AddComponent<EndGameManager>();
			c.endGameManager.controller = c;
			c.runSituation = root.AddComponent<RunSituation>();
			c.runSituation.controller = c;

			PoolPlayer red = Seat<PoolPlayer>(root, "Player1", Player.Red, PlayerState.Red);
			// The same red seat opens both lists, so Player1 is one object whether the opponent is
			// Player2 or the Cpu. Entries line up by index with playerPositionTypeList, Bottom
			// then Top.
			c.friendPlayers = new List<PoolPlayer> { red, Seat<PoolPlayer>(root, "Player2", Player.Blue, PlayerState.Blue) };
			c.cpuPlayers = new List<PoolPlayer> { red, Seat<CpuPlayer>(root, "Cpu", Player.Blue, PlayerState.Blue) };
			c.playerPositionTypeList = new List<PlayerPositionType> { PlayerPositionType.Bottom, PlayerPositionType.Top };
			return root;
		}

		static void Cushion(GameObject table, string name, Vector3 at, Vector2 size, PhysicsMaterial2D material)
		{
			BoxCollider2D box = Make.Child(table, name, at).AddComponent<BoxCollider2D>();
			box.size = size;
			box.sharedMaterial = material;
		}

		static T Ball<T>(GameObject balls, string name, BilliardType type, Vector3 at, PhysicsMaterial2D material) where T : Billiard
		{
			GameObject go = Make.Child(balls, name, at);
			// With the 0.5 scale, the collider radius of 0.5 becomes 0.25 in the world.
			go.transform.localScale = Vector3.one * 0.5f;
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			// Zero gravity keeps balls still on the flat table until hit, and a drag of 1.5 slows
			// them as they roll.
			body.gravityScale = 0f;
			body.drag = 1.5f;
			body.sharedMaterial = material;
			go.AddComponent<CircleCollider2D>().radius = 0.5f;
			T ball = go.AddComponent<T>();
			ball.billiardType = type;
			ball.shadow = Make.Child(go, "Shadow", at);
			ball.highlight = Make.Child(go, "Highlight", at);
			ball.highlight.SetActive(false);
			return ball;
		}

		static T Seat<T>(GameObject root, string name, Player player, PlayerState state) where T : PoolPlayer
		{
			GameObject go = Make.Child(root, name, Vector3.zero);
			T seat = go.AddComponent<T>();
			seat.player = player;
			seat.playerState = state;
			seat.scoreText = Text(go, "Score", "");
			seat.UI_Score = Make.Child(go, "ScoreBar", Vector3.zero).AddComponent<Slider>();
			seat.UI_PowerBar = Make.Child(go, "PowerBar", Vector3.zero).AddComponent<Slider>();
			// Each power bar starts at 0.8.
			seat.UI_PowerBar.value = 0.8f;
			seat.Indicator = Make.Child(go, "Indicator", Vector3.zero).AddComponent<PlayerIndicator>();
			seat.Indicator.player = player;
			return seat;
		}

		static LineRenderer Line(GameObject root, string name)
		{
			LineRenderer line = Make.Child(root, name, Vector3.zero).AddComponent<LineRenderer>();
			// Two points per line, a start and an end; both lines are built hidden.
			line.positionCount = 2;
			line.gameObject.SetActive(false);
			return line;
		}

		static TMP_Text Text(GameObject parent, string name, string text)
		{
			TextMeshProUGUI t = Make.Child(parent, name, Vector3.zero).AddComponent<TextMeshProUGUI>();
			t.text = text;
			return t;
		}

		static AudioClip Clip(string name)
		{
			// A one-channel clip of 4410 samples at 44100 Hz, 0.1 s long, named as given.
			return AudioClip.Create(name, 4410, 1, 44100, false);
		}
	}
}

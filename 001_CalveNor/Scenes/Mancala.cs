using CalveNor.NPlayers;
using CalveNor.NPlayers.Mancala;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Mancala prefab, Games/mancala: the controller with its camera, a board of 13 holes (red's pits Hole0..Hole5,
	/// red's mancala Hole6, blue's pits Hole7..Hole12 facing back along the top row) and blue's mancala BlueMancala,
	/// four balls in each pit. Positions are screen pixels.
	/// </summary>
	static class Mancala
	{
		static void Register()
		{
			Resources.AddPrefab("Games/mancala", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("mancala");
			root.AddComponent<AtmosRef>();
			root.AddComponent<StatusController>();
			MancalaController controller = root.AddComponent<MancalaController>();

			GameObject cam = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f));
			cam.AddComponent<Camera>().orthographic = true;
			controller.gameCamera = cam.GetComponent<Camera>();
			controller.timeText = Make.Child(root, "Time", new Vector3(540f, 1500f)).AddComponent<TextMeshPro>();
			controller.moveToCenterCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			controller.moveToCenterDuration = 0.2f;
			controller.delayBetweenBalls = 0.1f;
			controller.timeToChangeBackground = 0.5f;
			controller.easyCurve = AnimationCurve.Constant(0f, 1f, 0.25f);
			controller.mediumCurve = AnimationCurve.Constant(0f, 1f, 0.5f);
			controller.hardCurve = AnimationCurve.Constant(0f, 1f, 1f);
			controller.maxDepth = 6;
			controller.timeToPlay = 0.5f;
			controller.definedBorderColor = Color.white;
			controller.definedCaptureColor = Color.yellow;
			controller.clickOnHoleSound = Clip("click");
			controller.ballDropOnHoleSound = Clip("drop");
			controller.ballDropOnMancalaSound = Clip("dropMancala");
			controller.lastBallDropOnMancalaSound = Clip("lastDropMancala");
			controller.captureSound = Clip("capture");
			controller.catchBall = Clip("catch");

			GameObject board = Make.Child(root, "Board", Vector3.zero);
			controller.holes = new Hole[13];
			for (int i = 0; i < 13; i++)
			{
				// Red's row runs left to right at y 840 and blue's runs right to left at y 1080,
				// so Hole7 sits above Hole5 at x 865 and Hole12 sits above Hole0 at x 215.
				Vector3 position = i < 6 ? new Vector3(215f + i * 130f, 840f) : i == 6 ? new Vector3(1000f, 960f) : new Vector3(215f + (12 - i) * 130f, 1080f);
				controller.holes[i] = NewHole(board, "Hole" + i, i, i <= 6 ? Player.Red : Player.Blue, i == 6, position);
			}
			controller.redMancala = controller.holes[6];
			// Index 13 lies past the array, so holes never includes blue's mancala.
			controller.blueMancala = NewHole(board, "BlueMancala", 13, Player.Blue, true, new Vector3(80f, 960f));
			// Opposite pits face each other across the board: Hole0 pairs with Hole12 and Hole5
			// with Hole7, while Hole6 maps to itself. BlueMancala is outside the array and gets no
			// opposite.
			for (int i = 0; i < 13; i++)
				controller.holes[i].oppositeHole = controller.holes[12 - i];

			// Only pits are filled. The loop test skips Hole6 and BlueMancala is not in holes,
			// which gives 12 × 4 = 48 balls.
			foreach (Hole hole in controller.holes)
				for (int i = 0; i < 4 && !hole.isMancala; i++)
				{
					Ball ball = Make.Child(board, "Ball", hole.transform.position).AddComponent<Ball>();
					ball.currentHole = hole;
					hole.AddBall(ball);
					hole.itemCount.Value++;
				}
			return root;
		}

		static Hole NewHole(GameObject board, string name, int index, Player player, bool isMancala, Vector3 position)
		{
			GameObject go = Make.Child(board, name, position);
			Hole hole = go.AddComponent<Hole>();
			hole.index = index;
			hole.player = player;
			hole.isMancala = isMancala;
			hole.radius = isMancala ? 100f : 55f;
			// This gives 90 for a mancala and 45 for a pit; the collider itself keeps the full
			// radius.
			hole.collisionRadius = hole.radius - 10f;
			hole.timeToResetColor = 0.5f;
			hole.delayBetweenCatchSounds = 0.1f;
			hole.enterBallColor = Color.white;
			hole.enterBallCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			hole.myCollider2D = go.AddComponent<CircleCollider2D>();
			((CircleCollider2D)hole.myCollider2D).radius = hole.radius;
			hole.border = Make.Child(go, "Border", position).AddComponent<SpriteRenderer>();
			hole.border.sprite = Sprite.Create(new Texture2D(128, 128) { name = "mancala_hole" }, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
			hole.countText = Make.Child(go, "Count", position).AddComponent<TextMeshPro>();
			hole.countText.text = "0";
			hole.collectParticle = Make.Child(go, "Collect", position).AddComponent<ParticleSystem>();
			hole.captureParticle = Make.Child(go, "Capture", position).AddComponent<ParticleSystem>();
			if (isMancala)
			{
				hole.left = Make.Child(go, "Left", position + Vector3.left * 40f).transform;
				hole.right = Make.Child(go, "Right", position + Vector3.right * 40f).transform;
			}
			return hole;
		}

		static AudioClip Clip(string name)
		{
			// 4410 mono samples at 44100 Hz make each clip 0.1 s long.
			return AudioClip.Create("mancala_" + name, 4410, 1, 44100, false);
		}
	}
}

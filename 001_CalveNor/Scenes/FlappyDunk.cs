/*
 * Registers a builder for the two-player Flappy Dunk game object. Build sets the controller's ball
 * and AI tuning, hoop sizes, colours and audio, then lays four horizontal colliders that bound the
 * two lanes. It then adds the hoops manager with its hoop template and the cameras manager with
 * one camera per player. Ball and Hoop create templates outside the root, and these are handed to
 * the controller and the hoops manager by field name. Each player camera carries its own touch
 * area, whose tap goes to that camera's CameraController.
 */
using System.Collections.Generic;
using CalveNor.Games2D;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.FlappyDunk;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Flappy Dunk prefab, Games/flappyDunk: two lanes, player 1 above (y 3.2 to 9.6) and player 2 below, each
	/// with a floor and a ceiling; the hoops manager (hoops come at each ball from 6 units ahead), the two cameras
	/// that follow the balls, each with its tap area (flappyDunk/Cameras/Camera1/TouchArea, Camera2/TouchArea), the
	/// audio channels; the ball and the hoop are prefabs of their own.
	/// </summary>
	static class FlappyDunk
	{
		static void Register()
		{
			Resources.AddPrefab("Games/flappyDunk", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("flappyDunk");
			root.AddComponent<AtmosRef>();
			root.AddComponent<AudioSource>();
			root.AddComponent<AudioSource>();
			root.AddComponent<Client>();
			ControllerFlappyDunk controller = root.AddComponent<ControllerFlappyDunk>();
			controller.scoreToWin = 5;
			controller.differenceOfScoreForExtremeDifficulty = 3;
			Make.Set(controller, "_ballPrefab", Ball());
			// MinBallHeight and MaxBallHeight equal the first lane's floor and ceiling, at y 3.2
			// and 9.6.
			Make.Set(controller, "_ballConfigs", new BallData { Size = 1f, MinBallHeight = 3.2f, MaxBallHeight = 9.6f, Speed = 2.5f, SpeedStep = 0.25f, HeightOffsetStep = 0.1f, DistanceToStopJumping = 0.5f });
			Make.Set(controller, "_aiConfigs", new AIData { ChanceToJumpOut = new List<float> { 0.1f }, DistanceToStopJumping = new List<float> { 0.5f }, MinDelay = 0.1f, MaxDelay = 0.3f, DifficultyStep = 0.02f });
			Make.Set(controller, "_hoopsSize", new List<float> { 1.2f, 1.1f, 1f });
			Make.Set(controller, "_playerColors", new List<Color> { Color.red, Color.blue });
			Make.Set(controller, "_ringColors", new List<Color> { Color.yellow, Color.green, Color.cyan });
			// Score and Ring are set directly, while jump and bounce are lists set by field name,
			// each holding one clip.
			GameAudio audio = new GameAudio { Score = Clip("score"), Ring = Clip("ring") };
			Make.Set(audio, "_jump", new List<AudioClip> { Clip("jump") });
			Make.Set(audio, "_bounce", new List<AudioClip> { Clip("bounce") });
			Make.Set(controller, "_audio", audio);
			Make.Set(controller, "_particlesManager", Make.Child(root, "Particles", Vector3.zero).AddComponent<FlappyDunkParticlesManager>());

			// This builds a floor and a ceiling for each lane. y 3.2 and 9.6 become Lane1 and the
			// negative pair becomes Lane2, each 40 wide and 0.4 thick, so player 2's lane mirrors
			// player 1's across y 0.
			foreach (float y in new[] { 3.2f, 9.6f, -3.2f, -9.6f })
				Make.Child(root, y > 0 ? "Lane1" : "Lane2", new Vector3(0f, y)).AddComponent<BoxCollider2D>().size = new Vector2(40f, 0.4f);

			HoopsManager hoops = Make.Child(root, "Hoops", Vector3.zero).AddComponent<HoopsManager>();
			Make.Set(hoops, "_hoopPrefab", Hoop());
			Make.Set(hoops, "_distanceBetweenHoops", new List<float> { 4f, 3.5f, 3f });
			Make.Set(hoops, "_hoopSpawnPosition", 6f);
			Make.Set(hoops, "_hoopDespawnPosition", 1.5f);
			// Hoop heights of 5.2 to 7.2 stay 2 units inside the lane's 3.2 to 9.6.
			Make.Set(hoops, "_hoopMinY", 5.2f);
			Make.Set(hoops, "_hoopMaxY", 7.2f);
			Make.Set(hoops, "_minRotation", -10f);
			Make.Set(hoops, "_maxRotation", 10f);
			Make.Set(hoops, "_hoopBatchSize", 3f);
			Make.Set(controller, "_hoopsManager", hoops);

			GameObject cameras = Make.Child(root, "Cameras", Vector3.zero);
			CamerasManager camerasManager = cameras.AddComponent<CamerasManager>();
			// The cameras sit midway up their lanes, at y 6.4 and -6.4, and the second is turned
			// 180 degrees.
			Make.Set(camerasManager, "_player1Camera", Camera(cameras, "Camera1", "Player1", new Vector3(0f, 6.4f, -10f), 0f));
			Make.Set(camerasManager, "_player2Camera", Camera(cameras, "Camera2", "Player2", new Vector3(0f, -6.4f, -10f), 180f));
			Make.Set(controller, "_camerasManager", camerasManager);
			return root;
		}

		// A camera turned as its player holds the device, with a tap area over its half of the screen.
		static CameraController Camera(GameObject parent, string name, string tag, Vector3 position, float rotation)
		{
			GameObject go = Make.Child(parent, name, position);
			go.transform.eulerAngles = new Vector3(0f, 0f, rotation);
			// With an orthographic projection, size 3.2 is half the view height. A camera at y 6.4
			// then sees y 3.2 to 9.6, exactly one lane, and the touch area's 6.4 height matches
			// that span.
			go.AddComponent<Camera>().orthographicSize = 3.2f;
			CameraController camera = go.AddComponent<CameraController>();
			GameObject area = Make.Child(go, "TouchArea", new Vector3(position.x, position.y));
			// The tag (Player1 or Player2) must be defined in the project's tag list; Unity
			// rejects a tag that is not.
			area.tag = tag;
			BoxCollider2D zone = area.AddComponent<BoxCollider2D>();
			zone.size = new Vector2(12f, 6.4f);
			zone.isTrigger = true;
			Touchable touchable = area.AddComponent<Touchable>();
			touchable.telecamera = go.GetComponent<Camera>();
			touchable.layerMask = ~0;
			touchable.canPassThroughUI = true;
			touchable.tapTimeThreshold = 0.5f;
			touchable.longPressTimeThreshold = 1f;
			touchable.doubleTapTimeThreshold = 0.01f;
			touchable.eventiTocco = new EventiTocco { onTap = new EventoTocco() };
			touchable.eventiTocco.onTap.AddPersistentListener(camera, "OnTap");
			Make.Set(camera, "_touchArea", touchable);
			return camera;
		}

		static BallController Ball()
		{
			GameObject go = new GameObject("Ball");
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			body.gravityScale = 3f;
			// Freezing x means the ball moves only up and down; physics never pushes it sideways.
			body.constraints = RigidbodyConstraints2D.FreezePositionX;
			go.AddComponent<CircleCollider2D>().radius = 0.35f;
			BallController ball = go.AddComponent<BallController>();
			Make.Set(ball, "_trail", go.AddComponent<TrailRenderer>());
			Make.Set(ball, "_sprite", Make.Child(go, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>());
			Make.Set(ball, "_shadow", Make.Child(go, "Shadow", Vector3.zero));
			BallWings wings = Make.Child(go, "Wings", Vector3.zero).AddComponent<BallWings>();
			wings.FrontWing = Make.Child(wings.gameObject, "FrontWing", Vector3.zero);
			wings.BackWing = Make.Child(wings.gameObject, "BackWing", Vector3.zero);
			Make.Set(ball, "_wings", wings);
			// The AI controller sits on the ball's own object and gets a reference to that same
			// BallController.
			Make.Set(go.AddComponent<AIController>(), "_ball", ball);
			return ball;
		}

		// A ring with a thin score area inside and a rim collider at each end.
		static Hoop Hoop()
		{
			GameObject go = new GameObject("Hoop");
			Hoop hoop = go.AddComponent<Hoop>();
			GameObject area = Make.Child(go, "ScoreArea", Vector3.zero);
			BoxCollider2D trigger = area.AddComponent<BoxCollider2D>();
			// The rims at x ±0.75 with radius 0.08 leave 1.34 between their inner edges. That is
			// just wider than this 1.3 line, and a ball 0.7 across (radius 0.35) fits through.
			trigger.size = new Vector2(1.3f, 0.1f);
			trigger.isTrigger = true;
			Make.Set(area.AddComponent<HoopScoreArea>(), "_parent", hoop);
			// GetComponent fetches the HoopScoreArea added on the line above, so the hoop and its
			// score area point at each other.
			Make.Set(hoop, "_scoreArea", area.GetComponent<HoopScoreArea>());
			Make.Set(hoop, "_leftCollider", Rim(go, "RimLeft", -0.75f));
			Make.Set(hoop, "_rightCollider", Rim(go, "RimRight", 0.75f));
			Make.Set(hoop, "_spriteBack", Make.Child(go, "Back", Vector3.zero).AddComponent<SpriteRenderer>());
			Make.Set(hoop, "_spriteFront", Make.Child(go, "Front", Vector3.zero).AddComponent<SpriteRenderer>());
			Make.Set(hoop, "_particle", Make.Child(go, "Particle", Vector3.zero).AddComponent<ParticleSystem>());
			return hoop;
		}

		static Collider2D Rim(GameObject hoop, string name, float x)
		{
			CircleCollider2D rim = Make.Child(hoop, name, new Vector3(x, 0f)).AddComponent<CircleCollider2D>();
			rim.radius = 0.08f;
			return rim;
		}

		static AudioClip Clip(string name)
		{
			// Prefixing flappyDunk_ turns "score" into flappyDunk_score. 4410 samples at 44100 Hz
			// last 0.1 s.
			return AudioClip.Create("flappyDunk_" + name, 4410, 1, 44100, false);
		}
	}
}

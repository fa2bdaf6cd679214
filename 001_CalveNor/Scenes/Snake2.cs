/*
 * Builds the Snake prefab on a root in the Ignore Raycast layer. Build fills the game's three
 * difficulty settings and sounds, an orthographic camera, and a swipe detector that reports only
 * after release. Under Grid it adds a trigger area and a head carrying the Snake component and a
 * kinematic body. The segment, tail, food and eat effect are separate objects handed to the game.
 * Board gives both the light and dark boards a cover and line renderers for the largest grid.
 * Segment gives every body part the same 0.9 trigger collider and a sorting group.
 */
using System.Collections.Generic;
using CalveNor.Games.Snake2;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.Rendering;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Snake prefab: the grid one unit a cell (Snake2/Grid: the area, the head, and the segments and food as they
	/// come), light and dark boards, the swipe area (Snake2/Swipe, at the screen's centre), camera, crash and wall
	/// effects. Segments, food and the eat effect are prefabs of their own.
	/// </summary>
	static class Snake2
	{
		/// <summary>
		/// This is Unity's built-in Ignore Raycast layer index; it is used for the root, the grid
		/// area and the food.
		/// </summary>
		const int IgnoreRaycast = 2;

		static void Register()
		{
			Resources.AddPrefab("Games/snake2", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("Snake2") { layer = IgnoreRaycast };
			SnakeGame game = root.AddComponent<SnakeGame>();
			game.initialSize = 2;
			// Across difficulties, the moves per second rise from 3 to 7 and the grid from 11 x 15
			// to 15 x 21 cells. The camera size grows to match, and avoidFoodOnEdgesProb drops
			// from 0.7 to 0.3. Only hard grows the snake by 2 per food.
			Make.Set(game, "easySettings", new SnakeGame.Settings { movesPerSecond = 3f, nSquaresAdjX = 11, nSquaresAdjY = 15, avoidFoodOnEdgesProb = 0.7f, numFood = 1, cameraSize = 9f, sizeIncreasePerEat = 1 });
			Make.Set(game, "mediumSettings", new SnakeGame.Settings { movesPerSecond = 5f, nSquaresAdjX = 13, nSquaresAdjY = 19, avoidFoodOnEdgesProb = 0.5f, numFood = 1, cameraSize = 11f, sizeIncreasePerEat = 1 });
			Make.Set(game, "hardSettings", new SnakeGame.Settings { movesPerSecond = 7f, nSquaresAdjX = 15, nSquaresAdjY = 21, avoidFoodOnEdgesProb = 0.3f, numFood = 1, cameraSize = 12f, sizeIncreasePerEat = 2 });
			Make.Set(game, "eatSound", AudioClip.Create("Eat", 0, 1, 44100, false));
			Make.Set(game, "dieSound", AudioClip.Create("Die", 0, 1, 44100, false));
			Make.Set(game, "turnSound", AudioClip.Create("Turn", 0, 1, 44100, false));
			Make.Set(game, "turnSoundPitch", 1f);
			Make.Set(game, "turnSoundVolume", 0.5f);
			Make.Set(game, "soundAscenderTimeThreshold", 1000);
			Make.Child(root, "Audio").AddComponent<AudioManager>().numeroCanali = 2;

			game.camera = Make.Child(root, "Camera").AddComponent<Camera>();
			game.camera.orthographic = true;
			// The camera is placed ten units back along -z, so the z = 0 plane lies in front of
			// it.
			game.camera.transform.localPosition = new Vector3(0f, 0f, -10f);

			SwipeDetector swipe = Make.Child(root, "Swipe").AddComponent<SwipeDetector>();
			swipe.transform.localPosition = new Vector3(540f, 960f);
			swipe.detectSwipeOnlyAfterRelease = true;
			// These two values are private fields, set by name through Make.Set like the game's
			// own.
			Make.Set(swipe, "swipeTimeThreshold", 1f);
			Make.Set(swipe, "increaseThresholdAsNotTouchUpAmount", 60f);
			game.swipeDetector = swipe;

			game.snakeParent = Make.Child(root, "Grid");
			GameObject area = Make.Child(game.snakeParent, "Area");
			area.layer = IgnoreRaycast;
			// The area is a trigger, so it reports overlaps without pushing anything.
			BoxCollider2D areaCollider = area.AddComponent<BoxCollider2D>();
			areaCollider.isTrigger = true;
			Make.Set(game, "gridArea", area);
			Make.Set(game, "gridAreaCollider", areaCollider);

			GameObject head = Make.Child(game.snakeParent, "Head");
			game.snakeHeadSegment = Segment(head);
			// A 2D trigger only reports contacts when one of the two colliders has a Rigidbody2D.
			// The head's body makes contacts with segment and food triggers register, and being
			// kinematic it is not moved by gravity or collisions.
			head.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			// The same Snake component fills both fields.
			game.snakeHeadCollider = game.snake = head.AddComponent<Snake>();

			game.segmentPrefab = Segment(new GameObject("Segment"));
			game.tailPrefab = Segment(new GameObject("Tail"));
			GameObject food = new GameObject("Food") { layer = IgnoreRaycast };
			food.AddComponent<SpriteRenderer>();
			// A 0.9 box on one-unit cells keeps the colliders of neighbouring cells from touching.
			food.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
			food.GetComponent<BoxCollider2D>().isTrigger = true;
			game.food = food.AddComponent<Food>();
			Make.Set(game, "eatEffect", new GameObject("EatEffect").AddComponent<ParticleSystem>());

			GameObject boards = Make.Child(root, "Board");
			Make.Set(game, "lightModeBoard", Board(boards, "Light"));
			Make.Set(game, "darkModeBoard", Board(boards, "Dark"));

			GameObject crash = Make.Child(root, "Crash");
			crash.AddComponent<ParticleSystem>();
			crash.SetActive(false);
			Make.Set(game, "crashEffect", crash);
			GameObject walls = Make.Child(root, "Walls");
			// Three wall effects, each inactive at first, are handed to the game as one array.
			GameObject[] wallEffects = new GameObject[3];
			for (int i = 0; i < wallEffects.Length; i++)
			{
				wallEffects[i] = Make.Child(walls, "Wall" + i);
				wallEffects[i].AddComponent<ParticleSystem>();
				wallEffects[i].SetActive(false);
			}
			Make.Set(game, "walls", wallEffects);
			return root;
		}

		static SnakeSegment Segment(GameObject go)
		{
			go.AddComponent<SpriteRenderer>();
			SnakeSegment segment = go.AddComponent<SnakeSegment>();
			segment.collider = go.AddComponent<BoxCollider2D>();
			segment.collider.size = new Vector2(0.9f, 0.9f);
			segment.collider.isTrigger = true;
			// A sorting group makes each part's renderers sort together as one unit.
			segment.sortingGroup = go.AddComponent<SortingGroup>();
			return segment;
		}

		// A board's cover and enough lines for the largest grid.
		static SnakeGame.Board Board(GameObject parent, string name)
		{
			GameObject board = Make.Child(parent, name);
			SnakeGame.Board b = new SnakeGame.Board
			{
				cover = Make.Child(board, "Cover").AddComponent<SpriteRenderer>(),
				verticalLines = new List<SpriteRenderer>(),
				horizontalLines = new List<SpriteRenderer>(),
			};
			// Lines sit on cell edges, so n cells need n + 1 lines. The range 0..15 gives 16
			// vertical lines and 0..21 gives 22 horizontal ones, matching hard's 15 x 21 cells.
			for (int i = 0; i <= 15; i++)
				b.verticalLines.Add(Make.Child(board, "V" + i).AddComponent<SpriteRenderer>());
			for (int i = 0; i <= 21; i++)
				b.horizontalLines.Add(Make.Child(board, "H" + i).AddComponent<SpriteRenderer>());
			return b;
		}
	}
}

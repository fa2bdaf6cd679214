/*
 * Builds the sliding-puzzle prefab. Build puts the audio source, graph definition and controller
 * on one root, adds the holders, reference and win visuals and the effects at fixed screen
 * positions, and gives the controller 24 piece sprites. For each difficulty it also gives two
 * 600-pixel pictures and a solved puzzle from Puzzle. Puzzle lays out size x size pieces in a
 * 600-pixel square, the last one being the Blank, and hands them in order to its layout organizer.
 * Picture makes the sprites from empty textures, and Clip makes short mono audio clips.
 */
using System.Collections.Generic;
using CalveNor.FourPlayers.SlidingPuzzle;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Sliding Puzzle prefab, Games/slidingPuzzle: the controller with its reference picture, win picture and
	/// effects, and the puzzles it instantiates per difficulty (3 x 3, 4 x 4, 5 x 5 pieces named by their index, the
	/// last place the Blank) under ImageContainer/Puzzle(Clone). Positions are screen pixels.
	/// </summary>
	static class SlidingPuzzle
	{
		const float PuzzleSize = 600f;

		static void Register()
		{
			Resources.AddPrefab("Games/slidingPuzzle", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("slidingPuzzle");
			root.AddComponent<AudioSource>();
			root.AddComponent<AtmosRef>();
			graph.GraphDefinition graphDefinition = root.AddComponent<graph.GraphDefinition>();
			// PuzzleSize is also what Puzzle divides by the pieces per side, so the graph
			// definition and the pieces agree on the board's width.
			graphDefinition.puzzleSize = PuzzleSize;
			graphDefinition.WALL_DEPTH = 8f;
			SlidingPuzzleGameController controller = root.AddComponent<SlidingPuzzleGameController>();
			controller.audioSource = root.GetComponent<AudioSource>();
			controller.Slide = Clip("slide");
			controller.InvalidMove = Clip("invalidMove");
			controller.winSFX = Clip("win");
			controller.moveSpeed = 3000f;

			Make.Child(root, "GameHolder", new Vector3(540f, 960f));
			Make.Child(root, "ImageContainer", new Vector3(540f, 900f));
			controller.ImageReference = Make.Child(root, "ImageReference", new Vector3(540f, 1500f)).AddComponent<SpriteRenderer>();
			GameObject winImage = Make.Child(root, "WinImage", new Vector3(540f, 900f));
			controller.winImage = winImage.AddComponent<SpriteRenderer>();
			controller.winImage.color = new Color(1f, 1f, 1f, 0f);
			winImage.SetActive(false);
			controller.InvisibleBarrier = Make.Child(root, "InvisibleBarrier", new Vector3(540f, 900f));
			controller.finalImage = Make.Child(root, "FinalImage", new Vector3(540f, 900f));
			controller.finalImage.AddComponent<Image>();
			controller.winParticles = new[] { Make.Child(root, "WinParticles", new Vector3(540f, 900f)).AddComponent<ParticleSystem>() };
			GameUI gameUI = Make.Child(root, "GameUI", Vector3.zero).AddComponent<GameUI>();
			gameUI.WinEffects = Make.Child(gameUI.gameObject, "WinEffects", Vector3.zero).AddComponent<WinEffects>();
			gameUI.WinEffects.particles = new[] { gameUI.WinEffects.gameObject.AddComponent<ParticleSystem>() };

			controller.Sprites = new List<Sprite>();
			// 24 is the number of non-blank pieces in the 5 x 5 puzzle, the largest one built
			// below.
			for (int i = 0; i < 24; i++)
				controller.Sprites.Add(Picture("piece" + i, 64));
			// The tuples form the controller's field names by prefix (EasyGameImages, EasyGame and
			// so on), so these strings must match the controller's fields exactly.
			foreach ((string field, string game, int size) in new[] { ("Easy", "easy", 3), ("Medium", "medium", 4), ("Hard", "hard", 5) })
			{
				Make.Set(controller, field + "GameImages", new List<Sprite> { Picture(game + "A", 600), Picture(game + "B", 600) });
				Make.Set(controller, field + "Game", Puzzle(size));
			}
			GameObject ghost = new GameObject("GhostPiece");
			ghost.AddComponent<RectTransform>();
			ghost.AddComponent<Image>();
			controller.GhostPiece = ghost;
			return root;
		}

		/// <summary>
		/// A puzzle prefab of size x size pieces, solved: piece i in row i / size, column i % size, the Blank last.
		/// </summary>
		static GameObject Puzzle(int size)
		{
			GameObject puzzle = new GameObject("Puzzle");
			puzzle.AddComponent<RectTransform>();
			SlidingPuzzleLayoutOrganizer organizer = puzzle.AddComponent<SlidingPuzzleLayoutOrganizer>();
			organizer.ShuffleDelay = 0f;
			organizer.ShuffleTime = 2f;
			puzzle.AddComponent<SlidingPuzzleShuffle>().layoutOrganizer = organizer;

			// For size 3 a piece is 200 pixels on a side; for size 5 it is 120.
			float side = PuzzleSize / size;
			List<GameObject> pieces = new List<GameObject>();
			for (int i = 0; i < size * size; i++)
			{
				GameObject piece = new GameObject(i == size * size - 1 ? "Blank" : i.ToString());
				piece.AddComponent<RectTransform>().sizeDelta = new Vector2(side, side);
				piece.transform.SetParent(puzzle.transform, false);
				// This centres the grid on the puzzle's origin, with y falling by row. For size 3,
				// piece 0 sits at (-200, 200) and the Blank, i = 8, at (200, -200).
				piece.transform.localPosition = new Vector3((i % size - (size - 1) / 2f) * side, ((size - 1) / 2f - i / size) * side);
				piece.AddComponent<LineRenderer>();
				// Only the Blank is left without an Image.
				if (i < size * size - 1)
					piece.AddComponent<Image>();
				// Each collider covers 90% of its piece, so neighbouring colliders have a gap
				// between them.
				piece.AddComponent<BoxCollider2D>().size = new Vector2(side * 0.9f, side * 0.9f);
				piece.AddComponent<SlidingPuzzleButton>();
				pieces.Add(piece);
			}
			Make.Set(organizer, "pieces", pieces);
			return puzzle;
		}

		static Sprite Picture(string name, int size)
		{
			// Makes an empty texture of size x size pixels. The sprite covers all of it with its
			// pivot at the centre, and the texture name carries the slidingPuzzle_ prefix.
			return Sprite.Create(new Texture2D(size, size) { name = "slidingPuzzle_" + name }, new Rect(0f, 0f, size, size), new Vector2(0.5f, 0.5f));
		}

		static AudioClip Clip(string name)
		{
			// 4410 samples, one channel, at 44100 Hz makes a 0.1-second clip, and it is not
			// streamed.
			return AudioClip.Create("slidingPuzzle_" + name, 4410, 1, 44100, false);
		}
	}
}

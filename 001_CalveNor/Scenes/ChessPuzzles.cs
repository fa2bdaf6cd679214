using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The chess puzzles prefab, Games/chessPuzzles: the puzzle game, its camera, the chess board as Chess2 builds it
	/// (chessPuzzles/Board/Squares/e2), the rating and level text and the hint button (chessPuzzles/UI/...).
	/// </summary>
	static class ChessPuzzles
	{
		static void Register()
		{
			Resources.AddPrefab("Games/chessPuzzles", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("chessPuzzles");
			root.AddComponent<AtmosRef>();
			PuzzleGame game = root.AddComponent<PuzzleGame>();
			Camera camera = Make.LocalChild(root, "Camera", new Vector3(3.5f, 3.5f, -10f)).AddComponent<Camera>();
			camera.orthographic = true;
			Set(game, "chessCore", Chess2.Board(root, camera));

			GameObject ui = Make.LocalChild(root, "UI", new Vector3(3.5f, -1.5f));
			ui.AddComponent<Canvas>();
			game.ratingText = Text("Rating", ui.transform, "");
			Button("Hint", ui.transform, game, "OnHintButtonClicked");
			return root;
		}
	}
}

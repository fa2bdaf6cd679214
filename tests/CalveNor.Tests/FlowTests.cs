/*
 * Tests the Flow puzzle from the menu or from the prefab. Drags across the tiles of a 5x5 FlowGrid
 * lay pipes, and the Board string captures each tile's colour after every step. Taps on Hint and
 * on Next check the hint, level progress and how many hints remain. A close-and-reopen run checks
 * that the level is remembered.
 */
using System.Linq;
using CalveNor.Games.Flow;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Flow: drag from a dot to its partner to lay a pipe. Level 1 is five rows, each a colour (0 at the top);
	/// level 2's colour 0 winds from the top-left corner down the second column.</summary>
	public class FlowTests : Sandbox
	{
		GameObject game;

		FlowGrid Grid => game.GetComponentInChildren<FlowGrid>();

		GameObject TileAt(int x, int y) => Grid.GetTile(x, y).gameObject;

		// Each tile's pipe colour, rows from the top; '.' a tile no pipe holds.
		string Board => string.Join("/", Enumerable.Range(0, 5).Select(y => new string(Enumerable.Range(0, 5).Select(x =>
		{
			Tile t = Grid.GetTile(x, y);
			return t.Line == null ? '.' : (char)('0' + t.Line.tiles[0].ColourIndex);
		}).ToArray())));

		void Prefab()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/flow"));
			PlayerLoop.Run(1f);
		}

		// A drag from the tile at (x, y) through the tiles at the given (x, y) points.
		void Drag(int x, int y, params (int x, int y)[] path)
		{
			// The drag starts on the first tile and passes through the world positions of the path
			// tiles, in order.
			HostInput.Drag(TileAt(x, y), path.Select(p => TileAt(p.x, p.y).transform.position).ToArray());
			PlayerLoop.Run(0.5f);
		}

		void Tap(string path)
		{
			HostInput.Tap(game.transform.Find(path).gameObject);
			PlayerLoop.Run(0.5f);
		}

		/// <summary>
		/// Solved means the NextLevel panel is showing.
		/// </summary>
		bool Solved => game.transform.Find("Canvas/NextLevel").gameObject.activeSelf;

		[Fact]
		public void LevelSolvedFromTheMenuByDragsACrossingAndAHintThenTheNextLevel()
		{
			game = GamesFromMenu.Start("flow");
			PlayerLoop.Run(1f);
			Drag(0, 0, (4, 0));
			Drag(0, 1, (4, 1));
			Drag(0, 2, (1, 2), (1, 1));
			// Colour 2 crossed colour 1's pipe at (1,1), which cut colour 1 back to its dot at
			// (0,1).
			Assert.Equal("00000/12.../22.../...../.....", Board);
			Tap("Canvas/Hint");
			// The hint laid colour 1's full row, which cut colour 2 back to (0,2) and (1,2).
			Assert.Equal("00000/11111/22.../...../.....", Board);
			Drag(0, 2, (4, 2));
			Drag(0, 3, (4, 3));
			Assert.False(Solved);
			Drag(4, 4, (0, 4));
			Assert.True(Solved);
			// Solving level 1 adds 1 to score.
			Assert.Equal(1, game.GetComponent<CalveNor.Games.Flow.Flow>().score);

			Tap("Canvas/NextLevel/Next");
			Assert.False(Solved);
			Assert.Equal("...../...../...../...../.....", Board);
			// Level 2 opens with no pipes drawn and a dot at (1,1).
			Assert.True(Grid.GetTile(1, 1).IsDot);
		}

		[Fact]
		public void AGameClosedOnLevelTwoOpensAgainOnLevelTwo()
		{
			game = GamesFromMenu.Start("flow");
			PlayerLoop.Run(1f);
			for (int y = 0; y < 5; y++)
				Drag(0, y, (4, y));
			Tap("Canvas/NextLevel/Next");
			// Closes the game, confirms, then opens flow again from the games list and presses
			// Play.
			foreach (string path in new[] { "Main/Game/UI/TopBar/Close", "Main/Game/UI/ConfirmClose/Window/Yes", "Main/Canvas/GamesList/Window/List/Content/flow", "Main/Canvas/SafeArea/Popups/[Spawned] GameDifficultyPopupView/Window/Play" })
			{
				HostInput.Tap(GamesFromMenu.Find(path));
				PlayerLoop.Run(1f);
			}

			game = GamesFromMenu.Find("Main/Game/Container/flow(Clone)");
			Assert.Equal(2, game.GetComponent<CalveNor.Games.Flow.Flow>().level);
			Assert.True(Grid.GetTile(1, 1).IsDot);
			// The level number is shown as three digits.
			Assert.Equal("002", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
		}

		[Fact]
		public void APipeStopsAtItsPartnerAndAnotherColoursDotBlocksIt()
		{
			Prefab();
			Drag(0, 0, (4, 0), (4, 1));
			// The drag went on past the partner at (4,0), but the pipe stops there.
			Assert.Equal("00000/...../...../...../.....", Board);
			Drag(0, 1, (1, 1), (1, 2), (0, 2));
			// The drag ends at (1,2), because (0,2) is colour 2's dot.
			Assert.Equal("00000/11.../.1.../...../.....", Board);
		}

		[Fact]
		public void ACrossingCutsTheOlderPipeBackAndDrawingBackShortensAPipe()
		{
			Prefab();
			Drag(0, 1, (3, 1));
			Drag(0, 2, (2, 2), (2, 1), (2, 2));
			// Colour 2 went up to (2,1), which cut colour 1 back to (0,1) and (1,1); moving back
			// down to (2,2) removed (2,1) again.
			Assert.Equal("...../11.../222../...../.....", Board);
			Drag(2, 2, (1, 2));
			// Dragging from the pipe's end back to (1,2) shortens it by one tile.
			Assert.Equal("...../11.../22.../...../.....", Board);
		}

		[Fact]
		public void TheHintDrawsTheSolutionPipeOfTheFirstColourNotJoinedAndCostsAHint()
		{
			Prefab();
			for (int y = 0; y < 5; y++)
				Drag(0, y, (4, y));
			Tap("Canvas/NextLevel/Next");
			Drag(1, 1, (1, 2), (1, 3));
			Assert.Equal("...../.2.../.2.../.2.../.....", Board);
			Tap("Canvas/Hint");
			// The hint laid colour 0's solution pipe, which cut colour 2 back to its dot at (1,1).
			Assert.Equal("000../.20../.00../.0.../.0...", Board);
			// After one hint is used, the count shows 2.
			Assert.Equal("2", game.transform.Find("Canvas/Hint/Number").GetComponent<TMPro.TMP_Text>().text);
		}
	}
}

/*
 * Checks the Tap Match game both through the running app and against the Level model alone. The
 * scene tests open the menu or the prefab, tap board and power objects by transform path, advance
 * the player loop and read Level.Instance as the live model. The game field they tap against is
 * looked up again after each PlayAgain. The model tests build a Level from inline layer strings
 * with NewLevel, pick tiles with At, call Stack, Back, Reshuffle and Complete, and check the
 * stack, remainingTiles and finishReason.
 */
using System.Linq;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Tap Match model: layer 0 lies on top; '.' is no tile, a digit is the icon, x/y in half tiles.</summary>
	public class TapMatchTests : Sandbox
	{
		/// <summary>
		/// Each string array becomes one layer's rows, and stackSize becomes initializeStackSize,
		/// which these tests use as the stack's capacity: with size 3, three unlike icons end in
		/// StackIsFull.
		/// </summary>
		static Level NewLevel(int stackSize, params string[][] layers)
		{
			return new Level(new LevelJson { initializeStackSize = stackSize, layers = layers.Select(r => new LayerJson { rows = r }).ToArray() });
		}

		static Tile At(Level level, int layer, int x) => level.layers[layer].allTiles.First(t => t.x == x);

		GameObject game;

		void Tap(string path)
		{
			HostInput.Tap(game.transform.Find(path).gameObject);
			PlayerLoop.Run(0.5f);
		}

		void TapTiles(params string[] tiles)
		{
			foreach (string tile in tiles)
				Tap("Board/" + tile);
		}

		[Fact]
		public void FromTheMenuATripleClearsBackUndoesItTheLevelIsWonThenTheNextIsLostAndWonWithThePowers()
		{
			SceneManager.LoadScene("Loader");
			PlayerLoop.Run(2f);
			HostInput.Tap(GamesFromMenu.Find("Loader/Canvas/SafeArea/Popups/[Spawned] TermsPopupView/Window/Accept"));
			PlayerLoop.Run(0.5f);
			HostInput.Tap(GamesFromMenu.Find("Main/Canvas/GamesList/Window/List/Content/tapMatch"));
			PlayerLoop.Run(1f);
			game = GamesFromMenu.Find("Main/Game/Container/tapMatch(Clone)");
			LevelExecution level = game.GetComponent<LevelExecution>();
			// The first three taps stack three tiles. The fourth completes a triple, so only the
			// icon-2 tile stays stacked and the fourth tile leaves the board.
			TapTiles("Tile0_1_1 [0]", "Tile1_0_0 [0]", "Tile0_5_1 [2]");
			Assert.Equal(3, Level.Instance.stack.tiles.Count);
			TapTiles("Tile1_6_0 [0]");
			Assert.Equal(new[] { 2 }, Level.Instance.stack.tiles.Select(t => t.iconNumber));
			Assert.Null(game.transform.Find("Board/Tile1_6_0 [0]"));
			// Back returns that tile to the board, and its counter then reads x2.
			Tap("Powers/Back");
			Assert.NotNull(game.transform.Find("Board/Tile1_6_0 [0]"));
			Assert.Equal("x2", game.transform.Find("Powers/Back/Available/Value").GetComponent<TMPro.TMP_Text>().text);
			TapTiles("Tile0_1_1 [0]", "Tile1_0_0 [0]", "Tile1_6_0 [0]", "Tile0_3_1 [1]", "Tile1_0_2 [1]", "Tile1_2_0 [1]", "Tile1_4_0 [2]");
			// The level has not ended after these seven taps; the final tap and a three-second
			// wait win it and show the success panel.
			Assert.False(level.ended);
			TapTiles("Tile1_2_2 [2]");
			PlayerLoop.Run(3f);
			Assert.True(level.gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess").activeSelf);

			// PlayAgain after a win opens level 2 as a new clone, so game and level are looked up
			// again.
			HostInput.Tap(GamesFromMenu.Find("Main/Game/UI/GameOverSuccess/PlayAgain"));
			PlayerLoop.Run(2f);
			game = GamesFromMenu.Find("Main/Game/Container/tapMatch(Clone)");
			level = game.GetComponent<LevelExecution>();
			Assert.Equal(2, level.level);
			// Seven taps in level 2 end it without a win and show the fail panel.
			TapTiles("Tile0_0_0 [0]", "Tile0_2_0 [1]", "Tile0_4_0 [2]", "Tile0_6_0 [3]", "Tile0_8_0 [4]", "Tile0_10_0 [5]", "Tile0_12_0 [6]");
			PlayerLoop.Run(3f);
			Assert.True(level.ended);
			Assert.False(level.gameWon);
			Assert.True(GamesFromMenu.Find("Main/Game/UI/GameOverFail").activeSelf);

			// PlayAgain after a loss replays level 2 rather than moving on.
			HostInput.Tap(GamesFromMenu.Find("Main/Game/UI/GameOverFail/PlayAgain"));
			PlayerLoop.Run(2f);
			game = GamesFromMenu.Find("Main/Game/Container/tapMatch(Clone)");
			level = game.GetComponent<LevelExecution>();
			Assert.Equal(2, level.level);
			// Half a second after Reshuffle, input is still blocked, one reshuffle is counted and
			// the board keeps 21 tile objects. Complete then wins at once, and its counter reads
			// x2.
			Tap("Powers/Reshuffle");
			Assert.True(level.inputBlocked);
			Assert.Equal(1, Level.Instance.reshufflesCount);
			Assert.Equal(21, game.transform.Find("Board").Cast<Transform>().Count(t => t.name.StartsWith("Tile")));
			Tap("Powers/Complete");
			Assert.True(level.gameWon);
			Assert.Equal("x2", game.transform.Find("Powers/Complete/Available/Value").GetComponent<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void APowerWithNoPlaysLeftOpensThePopupInsteadOfActing()
		{
			// A saved play count of zero for Reshuffle, set before the prefab loads, leaves that
			// power with no plays.
			PlayerPrefs.SetInt("tapMatch_power_Reshuffle", 0);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/tapMatch"));
			PlayerLoop.Run(0.5f);
			Tap("Powers/Reshuffle");
			// No reshuffle is counted; the popup names the power instead.
			Assert.Equal(0, Level.Instance.reshufflesCount);
			Assert.Equal("Reshuffle", game.transform.Find("PowerPopup/Window/Power").GetComponent<TMPro.TMP_Text>().text);
			Tap("PowerPopup/Window/Close");
			Assert.False(game.transform.Find("PowerPopup/Window").gameObject.activeSelf);
		}

		[Fact]
		public void APowerWithNoPlaysLeftStillLooksLockedAfterThePopupCloses()
		{
			PlayerPrefs.SetInt("tapMatch_power_Reshuffle", 0);
			game = Object.Instantiate(Resources.Load<GameObject>("Games/tapMatch"));
			PlayerLoop.Run(0.5f);
			Tap("Powers/Reshuffle");
			Tap("PowerPopup/Window/Close");
			// After the popup closes, Locked is shown and Available is hidden.
			Assert.True(game.transform.Find("Powers/Reshuffle/Locked").gameObject.activeSelf);
			Assert.False(game.transform.Find("Powers/Reshuffle/Available").gameObject.activeSelf);
		}

		[Fact]
		public void BackAfterAClearingTapReturnsTheTripleThenUndoesTheEarlierTapsAndTheLevelCanStillBeWon()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/tapMatch"));
			PlayerLoop.Run(0.5f);
			// This is the winning tap order; its first four taps clear a triple before the first
			// Back.
			string[] taps = { "Tile0_5_1 [2]", "Tile0_1_1 [0]", "Tile1_0_0 [0]", "Tile1_6_0 [0]", "Tile0_3_1 [1]", "Tile1_0_2 [1]", "Tile1_2_0 [1]", "Tile1_4_0 [2]", "Tile1_2_2 [2]" };
			TapTiles(taps.Take(4).ToArray());
			Tap("Powers/Back");
			// remainingTiles leaves out stacked tiles. The first Back returns the triple and the
			// fourth tap, so nine tiles less the one still stacked gives 8, and both the stack and
			// its entries hold only the first tile.
			Assert.Equal(8, Level.Instance.remainingTiles.Count);
			Assert.Equal(new[] { "Tile0_5_1" }, Level.Instance.stack.tiles.Select(t => t.name));
			Assert.Equal(new[] { "Tile0_5_1" }, Level.Instance.stack.entries.Select(e => e.stackedTile.name));
			Tap("Powers/Back");
			// After the second Back, Tile1_6_0's icon is drawn gray.
			Assert.Equal(Color.gray, game.transform.Find("Board/Tile1_6_0 [0]/VisibleChildren/Icon").GetComponent<SpriteRenderer>().color);
			Tap("Powers/Back");
			// After the third Back, all nine tiles are on the board, no entries remain and the
			// counter reads x1; replaying the full order still wins.
			Assert.Equal(9, Level.Instance.remainingTiles.Count);
			Assert.Empty(Level.Instance.stack.entries);
			Assert.Equal("x1", game.transform.Find("Powers/Back/Available/Value").GetComponent<TMPro.TMP_Text>().text);
			TapTiles(taps);
			PlayerLoop.Run(3f);
			Assert.True(game.GetComponent<LevelExecution>().gameWon);
		}

		[Fact]
		public void LevelsFollowTheirChaptersAndStartAgainAfterTheLast()
		{
			// Number 3 falls in chapter 2 at path 2-01, with icons from 10 up, and number 4 maps
			// back to 1-01.
			Level third = Level.FindByNumber(LevelBase.Type.STANDARD, 3);
			Assert.Equal("2-01", third.path);
			Assert.Equal(2, third.chapter.Number);
			Assert.Equal(10, third.remainingTiles.Min(t => t.iconNumber));
			Assert.Equal("1-01", Level.FindByNumber(LevelBase.Type.STANDARD, 4).path);
		}

		[Fact]
		public void CoveredTileWaitsUntilTheTileAboveIsTakenThenATripleClearsTheBoardToAWin()
		{
			// The top tile at x 1 overlaps the lower ones at x 0 and 2, so both start out of reach
			// and x 2 is refused. Taking the top tile frees x 0, and the three 0 icons then clear
			// the stack and finish with Success.
			Level level = NewLevel(7, new[] { ".0" }, new[] { "0.0" });
			Assert.False(At(level, 1, 0).isAccessible);
			Assert.False(level.Stack(At(level, 1, 2)));
			Assert.True(level.Stack(At(level, 0, 1)));
			Assert.True(At(level, 1, 0).isAccessible);
			level.Stack(At(level, 1, 0));
			Assert.Equal(2, level.stack.tiles.Count);
			level.Stack(At(level, 1, 2));
			Assert.Empty(level.stack.tiles);
			Assert.True(level.finished);
			Assert.Equal(Level.FinishReason.Success, level.finishReason);
		}

		[Fact]
		public void AFullTrayLosesAndRefusesFurtherTaps()
		{
			// OnFinished is static, so the handler is removed before the asserts and does not
			// outlive this test.
			Level finishedLevel = null;
			System.Action<Level> onFinished = l => finishedLevel = l;
			Level.OnFinished += onFinished;
			// Three unlike icons fill a stack of three with no triple, which finishes with
			// StackIsFull and refuses the fourth tile.
			Level level = NewLevel(3, new[] { "0.1.2.3" });
			level.Stack(At(level, 0, 0));
			level.Stack(At(level, 0, 2));
			Assert.False(level.finished);
			level.Stack(At(level, 0, 4));
			Level.OnFinished -= onFinished;
			Assert.Same(level, finishedLevel);
			Assert.Equal(Level.FinishReason.StackIsFull, level.finishReason);
			Assert.False(level.Stack(At(level, 0, 6)));
		}
	
		[Fact]
		public void BackReturnsTheLastTileAndATripleItClearedToTheBoard()
		{
			// The 1 at x 6 is stacked first, then the three 0s clear. Back undoes the last tap and
			// the triple: remaining is 3, x 4 is reachable, x 0 is unsolved and only x 6 stays
			// stacked.
			Level level = NewLevel(7, new[] { "0.0.0.1" });
			level.Stack(At(level, 0, 6));
			level.Stack(At(level, 0, 0));
			level.Stack(At(level, 0, 2));
			level.Stack(At(level, 0, 4));
			Assert.True(level.Back());
			Assert.Equal(3, level.remainingTiles.Count);
			Assert.True(At(level, 0, 4).isAccessible);
			Assert.False(At(level, 0, 0).solved);
			Assert.Equal(new[] { At(level, 0, 6) }, level.stack.tiles);
		}

		[Fact]
		public void ReshuffleMovesTheIconsLeftAndCompleteWins()
		{
			// One 0 is stacked out of 0,1,2,0,1,2. Reshuffle keeps the remaining icons as
			// 0,1,1,2,2 and counts once, and Complete empties the board with Success.
			Level level = NewLevel(7, new[] { "0.1.2.0.1.2" });
			level.Stack(At(level, 0, 0));
			level.Reshuffle();
			Assert.Equal(new[] { 0, 1, 1, 2, 2 }, level.remainingTiles.Select(t => t.iconNumber).OrderBy(i => i));
			Assert.Equal(1, level.reshufflesCount);
			level.Complete();
			Assert.Equal(Level.FinishReason.Success, level.finishReason);
			Assert.Empty(level.remainingTiles);
		}
	}
}

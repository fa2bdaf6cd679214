using System.Linq;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Tap Match model: layer 0 lies on top; '.' is no tile, a digit is the icon, x/y in half tiles.</summary>
	public class TapMatchTests : Sandbox
	{
		static Level NewLevel(int stackSize, params string[][] layers)
		{
			return new Level(new LevelJson { initializeStackSize = stackSize, layers = layers.Select(r => new LayerJson { rows = r }).ToArray() });
		}

		static Tile At(Level level, int layer, int x) => level.layers[layer].allTiles.First(t => t.x == x);

		[Fact]
		public void CoveredTileWaitsUntilTheTileAboveIsTakenThenATripleClearsTheBoardToAWin()
		{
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
			Level finishedLevel = null;
			System.Action<Level> onFinished = l => finishedLevel = l;
			Level.OnFinished += onFinished;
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

using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using Xunit;

namespace CalveNor.Tests
{
	public class SyviRexTests : Sandbox
	{
		[Fact]
		public void Base64WriterBlocksAndBytesReadBackInOrder()
		{
			// Sudoku's cell record: flags and small numbers of odd widths, then whole values.
			var w = new Base64Writer();
			w.AddBlock(true, 1);
			w.AddBlock(false, 3);
			w.AddBlock(5, 3);
			w.AddBlock(9, 4);
			w.AddBlock(123456, 32);
			w.Align();
			w.Write('r');
			w.Write((ushort)51);
			w.Write(true);
			w.Write(86400123L);

			var r = Base64Reader.Create(w.GetBase64String());
			Assert.Equal(1, r.GetBlock(1));
			Assert.Equal(0, r.GetBlock(3));
			Assert.Equal(5, r.GetBlock(3));
			Assert.Equal(9, r.GetBlock(4));
			Assert.Equal(123456, r.GetBlock(32));
			r.GetBlock(5); // 43 bits so far: the padding Align added
			Assert.Equal('r', r.Peek());
			r.ExpectAndRead('r');
			Assert.Equal(51, r.ReadUshort());
			Assert.True(r.NextBool());
			Assert.Equal(86400123L, r.NextLong());
			Assert.True(r.AtEOF);
		}

		[Fact]
		public void StatisticsKeepOneValuePerKeyAcrossGamesAndDifficulties()
		{
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new Statistic { key = "played", value = "1" }, false);
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new List<Statistic>
			{
				new Statistic { key = "played", value = "2" },
				new Statistic { key = "won", value = "1" },
			}, false);
			Statistics.UpdateStatistics("flow", Difficulty.Easy, new Statistic { key = "streak", value = "1" }, true);
			Statistics.UpdateStatistics("flow", Difficulty.Hard, new Statistic { key = "played", value = "7" }, false);

			List<Statistic> easy = Statistics.GetStatistics("flow", Difficulty.Easy);
			Assert.Equal(new[] { "streak: 1", "played: 2", "won: 1" }, easy.Select(s => s.ToString()));
			Assert.Equal("7", Statistics.GetStatistics("flow", Difficulty.Hard).Single().value);
			Assert.Empty(Statistics.GetStatistics("sudoku", Difficulty.Easy));
		}
	}
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveNor.Games.Z248
{
	// Namespace: CalveNor.Games.Z248
	[JsonObject]
	public class StateForDiff
	{
		// Fields
		public double score; // 0x10
		/// <summary>
		/// Each block keeps its own grid coordinates, so the list order carries no position
		/// meaning.
		/// </summary>
		public List<StateForDiff.BlockInf> blocks; // 0x18
		public double minBlockNumber; // 0x20
		public int round;
		public bool completed; // 0x28

		/// <summary>
		/// OptOut serializes every public member unless it is marked to be ignored.
		/// </summary>
		[JsonObject(MemberSerialization.OptOut)]
		public class BlockInf
		{
			// Fields
			public double num; // 0x10
			public int col; // 0x18
			public int row; // 0x1C
			// The values of the blocks joined to this one.
			public double[] joins;
		}
	}
}

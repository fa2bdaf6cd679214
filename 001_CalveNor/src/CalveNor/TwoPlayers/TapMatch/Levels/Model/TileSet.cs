namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal class TileSet
	{
		internal int[] mandatoryIconNumbers;

		internal int[] otherIconNumbers;

		/// <summary>
		/// The sum of both array lengths; it throws if either array is null.
		/// </summary>
		internal int totalIconsCount
		{
			get
			{
				return this.mandatoryIconNumbers.Length + this.otherIconNumbers.Length;
			}
		}
	}
}

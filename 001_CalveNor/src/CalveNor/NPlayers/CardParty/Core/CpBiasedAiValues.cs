namespace CalveNor.NPlayers.CardParty.Core
{
	public partial class CpBiasedAi
	{
		public CpBiasedAi(CpPlayerKind favorKind = CpPlayerKind.Major)
		{
			_favorKind = favorKind;
		}

		// Higher for cards worth more points
		static int SortValue(CpCard card) => card.Points;
	}
}

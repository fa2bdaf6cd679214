namespace CalveNor.TwoPlayers.TapMatch.Shared.View
{
	internal static class BroadsideBoatView
	{
		// Redraws the boat after a power was pressed; nothing is drawn here.
		internal static void UpdateRendering()
		{
		}
	}
}

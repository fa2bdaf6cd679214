namespace CalveNor.OfflineGames.Popups
{
	/// <summary>The store's product ids.</summary>
	internal static class GameProducts
	{
		internal const string REMOVE_ADS = "remove_ads";
	}
}

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Online play of the N-players games; these games play offline.
    /// </summary>
    internal class DongleKitWrapper
    {
        internal static DongleKitWrapper singleton = new DongleKitWrapper();

        internal bool playingOnlineMode;
    }
}

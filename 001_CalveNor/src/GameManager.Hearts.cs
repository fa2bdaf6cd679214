// The seat of the user in the card games with four seats
public partial class GameManager
{
	public static CalveNor.NPlayers.Hearts.Core.HsPlayerId userId => CalveNor.NPlayers.Hearts.HeartsShared.UserPlayerId;
}

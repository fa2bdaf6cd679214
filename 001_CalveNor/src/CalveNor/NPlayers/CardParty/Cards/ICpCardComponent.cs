namespace CalveNor.NPlayers.CardParty.Cards
{
	// What a tap can hit on the table: a card, or the draw pile (no card)
	public interface ICpCardComponent
	{
		CardPartyCard Card { get; }
	}
}

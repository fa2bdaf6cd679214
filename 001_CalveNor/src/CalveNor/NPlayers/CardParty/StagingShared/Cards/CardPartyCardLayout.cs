using CalveNor.NPlayers.CardParty.Core;
using CalveNor.SyviRex.Cards;

namespace CalveNor.NPlayers.CardParty.StagingShared.Cards
{
	// The layout of a Card Party hand
	public class CardPartyCardLayout : CardLayout<CpCard>
	{
	}
}

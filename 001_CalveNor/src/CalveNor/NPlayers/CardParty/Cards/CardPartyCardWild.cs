using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
	public partial class CardPartyCard
	{
		SpriteRenderer GetWildByColor(CpSuit suit) => suit switch
		{
			CpSuit.Red => WildRedRenderer,
			CpSuit.Green => WildGreenRenderer,
			CpSuit.Blue => WildBlueRenderer,
			_ => WildYellowRenderer,
		};
	}
}

/*
 * Lets a table card act as its own tap target, convert implicitly to the card it handles and pick
 * the wild renderer that matches a suit.
 */
using CalveNor.NPlayers.CardParty.Core;
using UnityEngine;

namespace CalveNor.NPlayers.CardParty.Cards
{
	public partial class CardPartyCard : ICpCardComponent
	{
		// The settings a pooled card is shown with
		public CardPartyCardSettings Settings;

		CardPartyCard ICpCardComponent.Card => this;

		public static implicit operator CpCard(CardPartyCard card) => card.HandledCard;

		/// <summary>
		/// Yellow and every other suit, Wild included, fall through to the yellow renderer.
		/// </summary>
		SpriteRenderer GetWildByColor(CpSuit suit) => suit switch
		{
			CpSuit.Red => WildRedRenderer,
			CpSuit.Green => WildGreenRenderer,
			CpSuit.Blue => WildBlueRenderer,
			_ => WildYellowRenderer,
		};
	}
}

/*
 * Pairs the player who played a card with that card's id, and optionally the hand placement it
 * came from. The card and its suit are derived from the stored card id when read.
 */
namespace CalveNor.NPlayers.Hearts.Core
{
	public readonly struct HsPlayedCard
	{
		public HsPlayedCard(HsPlayerId playerId, HsCardId cardId)
		{
			PlayerId = playerId;
			CardId = cardId;
			Placement = null;
		}

		/// <summary>
		/// Takes the player id from the placement and the id from the card via the first
		/// constructor, then keeps the placement, which that constructor leaves null.
		/// </summary>
		public HsPlayedCard(Placements.HeartsPlayerHand placement, HsCard card) : this(placement.GetPlayerId(), card.id)
		{
			Placement = placement;
		}

		// Token: 0x170002EC RID: 748
		public HsPlayerId PlayerId { get; init; }

		// Token: 0x170002ED RID: 749
		public HsCardId CardId { get; init; }

		public HsPlayerId Player => PlayerId;

		public HsCard Card => CardId.ToHsCard();

		public Placements.HeartsPlayerHand Placement { get; init; }

		// Token: 0x170002EE RID: 750
		public HsSuit Suit
		{
			get
			{
				return this.CardId.SuitId();
			}
		}
	}
}

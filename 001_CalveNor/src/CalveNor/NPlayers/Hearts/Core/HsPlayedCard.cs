namespace CalveNor.NPlayers.Hearts.Core
{
	public readonly struct HsPlayedCard
	{
		// Token: 0x170002EC RID: 748
		public HsPlayerId PlayerId { get; init; }

		// Token: 0x170002ED RID: 749
		public HsCardId CardId { get; init; }

		// Token: 0x170002EE RID: 750
		public HsSuit Suit
		{
			get
			{
				// Suit is derived from CardId each time, so it cannot disagree with the card.
				return this.CardId.SuitId();
			}
		}
	}
}

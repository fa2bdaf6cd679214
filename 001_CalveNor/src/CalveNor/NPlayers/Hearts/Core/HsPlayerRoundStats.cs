namespace CalveNor.NPlayers.Hearts.Core
{
	public struct HsPlayerRoundStats
	{
		// Token: 0x170002E8 RID: 744
		public int HeartsTaken { readonly get; set; }

		// Token: 0x170002E9 RID: 745
		public bool QueenOfSpadesTaken { readonly get; set; }

		// Token: 0x170002EA RID: 746
		public bool MoonShotRound { readonly get; set; }

		// Token: 0x170002EB RID: 747
		public int Points
		{
			get
			{
				// The queen counts 13 on top of hearts; for example 5 hearts plus the queen gives
				// 18 points.
				return this.HeartsTaken + (this.QueenOfSpadesTaken ? 13 : 0);
			}
		}
	}
}

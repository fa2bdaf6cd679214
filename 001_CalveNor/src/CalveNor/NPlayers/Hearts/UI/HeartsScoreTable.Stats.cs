using System.Collections.Generic;
using System.Linq;
using CalveNor.NPlayers.Hearts.Core;

namespace CalveNor.NPlayers.Hearts.UI
{
	public partial class HeartsScoreTable
	{
		// Each seat's total before the round just finished.
		private KeyValuePair<HsPlayerId, int>[] GetPlayerRoundStats(HsGame game) => game.Players.Select(p => new KeyValuePair<HsPlayerId, int>(p.Identifier, p.PreviousTotalPoints)).ToArray();
	}
}

using System.Collections.Generic;
using System.Linq;

namespace CalveNor.NPlayers.Hearts.Core
{
	// The score table of a game's current round: each seat's queen and total.
	public class HsScoreTable
	{
		public struct Row
		{
			public HsPlayerId Player;
			public bool Qos;
			public int Total;
		}

		private readonly HsGame _game;

		public HsScoreTable(HsGame game) => _game = game;

		public IEnumerable<Row> Rows => _game.Players.Select(p => new Row { Player = p.Identifier, Qos = _game.Round.PlayerStats[(int)p.Identifier].QueenOfSpadesTaken, Total = p.Score.Total });

		// The round's points of the player who shot the moon, before the moon turned them into the others' points.
		public int TotalBeforeShootTheMoon(HsPlayerId player) => _game.Round.PlayerStats[(int)player].Points;
	}
}

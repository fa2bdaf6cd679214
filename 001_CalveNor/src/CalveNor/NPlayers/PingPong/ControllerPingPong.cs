using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Props;
 
using CalveNor.Shared.Prototypes;
using UnityEngine;


namespace CalveNor.NPlayers.PingPong{
	/// <summary>
	/// Holds the two paddles and the right and left limit transforms for the table tennis level.
	/// </summary>
	public class ControllerPingPong : LevelController  {
		
		public Racchetta racchettaBlu;
		public Racchetta racchettaRossa;
		public Transform vincoloDX;
		public Transform vincoloSX;
		
		public void Start() {
			return;
		}
	}
}

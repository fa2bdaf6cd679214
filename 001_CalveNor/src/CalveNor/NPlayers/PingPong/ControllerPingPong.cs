using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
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
		
		public Voce NORD;
		public Voce SUD;

		// A side's voice: where it plays and its clips.
		[System.Serializable]
		public class Voce {
			public AudioSource suoneria;
			public AudioClip[] suoniG;
		}

		public override void Start() {
			base.Start();
		}

		public override void Initialize() {
			base.Initialize();
			// Blue, north, is the computer against the bot; its shots are clean as often as the difficulty says.
			racchettaBlu.CPU = isVsComputer;
			Race.precisione = difficultySetting == Shared.NPlayers.Difficulty.Easy ? 0.25f : difficultySetting == Shared.NPlayers.Difficulty.Medium ? 0.5f : 0.75f;
		}

		// A point to the player; the first to scoreToWin wins.
		public void Punto(Player player) {
			if (!gameWon)
				IncreasePlayerScore(player);
		}
	}
}

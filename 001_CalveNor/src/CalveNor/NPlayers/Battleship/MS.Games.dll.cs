using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	// Namespace: CalveNor.NPlayers.Battleship
	[Serializable]
	public class BattleshipAudio
	{
		// Fields
		public AudioClip Shoot; // 0x10
		public AudioClip Hit; // 0x18
		public AudioClip Miss; // 0x20
		public AudioClip ShipDestroyed; // 0x28
		public AudioClip Win; // 0x30
		/// <summary>
		/// Header only groups the following clips under a caption in the inspector and has no
		/// effect at runtime.
		/// </summary>
		[Header("Placement")]
		public AudioClip DragShip; // 0x38
		public AudioClip PlaceShip; // 0x40
		public AudioClip RotateShip; // 0x48
	}

	// Namespace: CalveNor.NPlayers.Battleship
	[Serializable]
	public class BattleshipMultiplayerSettings
	{
		// Fields
		public float CellSize; // 0x20
		/// <summary>
		/// Serialized list; an empty list gives a fleet with no ships to place.
		/// </summary>
		public List<BattleshipShip> Ships; // 0x28
	}
}

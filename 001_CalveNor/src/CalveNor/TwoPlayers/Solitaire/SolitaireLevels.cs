using System.Collections.Generic;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire
{
	/// <summary>
	/// Holds the level list for the single-player card game, chosen by difficulty.
	/// </summary>
	public class SolitaireLevels
	{
		public List<int> levels;
		
		/// <summary>
		/// As written this returns null for every difficulty, so callers must null-check before
		/// reading levels.
		/// </summary>
		public static SolitaireLevels Load(Difficulty difficultySetting)
		{
			return null;
		}
	}
}

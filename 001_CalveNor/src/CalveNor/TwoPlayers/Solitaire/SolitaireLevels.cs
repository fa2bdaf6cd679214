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
		/// The level numbers of the difficulty, from Resources/data/solitaire_levels.
		/// </summary>
		public static SolitaireLevels Load(Difficulty difficultySetting)
		{
			// One level number a line, a file per difficulty.
			TextAsset file = Resources.Load<TextAsset>("data/solitaire_levels/" + difficultySetting.ToString().ToLowerInvariant());
			SolitaireLevels result = new SolitaireLevels { levels = new List<int>() };
			foreach (string line in file.text.Split('\n'))
				if (line.Trim().Length > 0)
					result.levels.Add(int.Parse(line));
			return result;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Puzzler.Achievement
{
	internal enum MissionConditionType
	{
		SOLVE,
		SOLVE_BY_POWER
	}

	// Holds the missions' manager.
	internal class Queen
	{
		internal static readonly Queen Instance = new Queen();

		internal readonly MissionManager missionManager = new MissionManager();
	}

	/// <summary>
	/// Counts what the player did towards each mission condition until the counts are submitted.
	/// </summary>
	internal class MissionManager
	{
		private readonly Dictionary<MissionConditionType, int> counts = new Dictionary<MissionConditionType, int>();

		internal void Notify(MissionConditionType condition, int iconNumber, Color color)
		{
			this.counts.TryGetValue(condition, out int count);
			this.counts[condition] = count + 1;
		}

		internal void SubmitParameters(params MissionConditionType[] conditions)
		{
			foreach (MissionConditionType condition in conditions)
			{
				this.counts.TryGetValue(condition, out int count);
				Debug.Log("Mission " + condition + ": " + count);
				this.counts.Remove(condition);
			}
		}
	}
}

namespace CalveNor.TwoPlayers.Puzzler.Controllers.Levels
{
	// Where floating texts (points, praise) live while they show.
	internal class FloatingTextController : MonoBehaviour
	{
		internal static FloatingTextController Instance
		{
			get
			{
				return Singleton<FloatingTextController>.Instance;
			}
		}
	}
}

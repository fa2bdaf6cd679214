using System;
using System.Collections.Generic;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch
{
	// The app and its settings, as the level code reads them.
	internal class Apps
	{
		internal static readonly Apps CurrentApp = new Apps();

		internal readonly AppSettings Settings = new AppSettings();

		internal class AppSettings
		{
			internal LevelManagerSettings levelManager
			{
				get
				{
					return MonoBehaviorSingleton<LevelManagerSettings>.Instance;
				}
			}
		}
	}

	// The one component of its type, as Singleton finds or makes it.
	internal static class MonoBehaviorSingleton<T> where T : Component
	{
		internal static T Instance
		{
			get
			{
				return Singleton<T>.Instance;
			}
		}
	}

	/// <summary>
	/// How levels are made and found: how often an icon may be placed while some icons are capped, and the levels'
	/// configs and numbers by path.
	/// </summary>
	internal class LevelManagerSettings : MonoBehaviour
	{
		// The placements allowed per icon, by the number of icons already capped.
		[SerializeField]
		private int[] cappedAmounts = { 6, 9, 12 };

		[SerializeField]
		private int maxCappedIcons = 2;

		internal readonly Dictionary<string, LevelConfig> levelConfigsMap = new Dictionary<string, LevelConfig>();

		internal readonly Dictionary<string, int> levelNumbersMap = new Dictionary<string, int>();

		internal int GetCappedAmount(int cappedIconsCount)
		{
			return this.cappedAmounts[Math.Min(cappedIconsCount, this.cappedAmounts.Length - 1)];
		}

		internal int GetMaxCappedIcons()
		{
			return this.maxCappedIcons;
		}
	}

	internal static class UnityDiagnostics
	{
		private static readonly HashSet<string> loggedMessages = new HashSet<string>();

		internal static void LogErrorOnce(string message)
		{
			if (loggedMessages.Add(message))
			{
				Debug.LogError(message);
			}
		}
	}
}

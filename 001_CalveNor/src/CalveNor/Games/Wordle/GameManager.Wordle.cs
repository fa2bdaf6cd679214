using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

/// <summary>
/// What the word games ask of the game manager: device and build facts, tracking, cloud saves.
/// </summary>
public partial class GameManager
{
	public static bool debugLogEnabled;

	public static bool IsDarkMode() => MMS_DarkMode.darkMode;

	public static bool DebugLogEnabled() => debugLogEnabled;

	public static bool DebugLogDisabledOrRelease() => !debugLogEnabled || !Debug.isDebugBuild;

	public static long GetCurrentTimeMsEpoch() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

	// Devices with little memory skip the effects; low-end hardware skips the heavier ones.
	public static bool LowMemoryConsumer() => CalveNor.Games.Wordle.Consts.CONSERVE_MEMORY || SystemInfo.systemMemorySize < 1024;

	public static bool LowHardwareHint() => SystemInfo.systemMemorySize < 2048;

	// Saves live in the persistent-data folder; there is no cloud here.
	public static void CloudLoad()
	{
	}

	public static void CloudSave()
	{
		PlayerPrefs.Save();
	}

	public static string GetBaseKeyTasteOrDefaultIfNone() => "default";

	/// <summary>
	/// Tracking events are only logged.
	/// </summary>
	public static void Track(object eventName, Dictionary<string, object> inf = null, object extra = null, object optionalWidgetTrackingParamsType = null)
	{
		Debug.Log("Track " + eventName + (inf == null ? "" : " " + string.Join(", ", inf)));
	}

	/// <summary>
	/// Where the state's value of the feature sits between 0 and 1, by the divisor.
	/// </summary>
	public static float WeightBetweenScale2(WordGameStatistics state, string normalizedTrackingFeature, float divisor)
	{
		float value = normalizedTrackingFeature == CalveNor.Games.Wordle.UxpUtils.NUM_HINTS_TRACKING_FEATURE
			? state.numSolved
			: state.succeeded == 0 ? 0 : state.timeOnPuzzlesSolvedMs / 1000f / state.succeeded;
		return Mathf.Clamp01(value / divisor);
	}
}

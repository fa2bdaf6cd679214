using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Runs an action at most once every given milliseconds per key.
    /// </summary>
    public static class PerHelper
    {
        private static readonly Dictionary<string, TimerExcludingAppPauses> lastDone = new Dictionary<string, TimerExcludingAppPauses>();

        public static void DoEveryMs(int ms, string key, Action action)
        {
            if (lastDone.TryGetValue(key, out TimerExcludingAppPauses timer) && timer.Ms < ms)
                return;
            lastDone[key] = new TimerExcludingAppPauses();
            action();
        }
    }

    /// <summary>
    /// Timings go to the global map of TimerCommon; events are logged; nothing is sent anywhere.
    /// </summary>
    public class Analytics
    {
        public static Analytics Instance { get; } = new Analytics();
        public static Analytics instance => Instance;

        public void StartNewDisplaySequence(string source) => Debug.Log("Analytics display sequence from " + source);

        public void AddSpentToDisplaySequence(string what) => Debug.Log("Analytics display sequence: " + what);

        public static void TrackTime(string key, long ms)
        {
            TimerCommon.Track(key, ms);
        }

        public void LogEvent(string eventType, Dictionary<string, object> properties)
        {
            Debug.Log("Analytics " + eventType + ": " + string.Join(", ", properties));
        }
    }

    public static class Deb
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Logs meant for the server are written to the local log.
    /// </summary>
    public static class RemoteLog
    {
        public static void Internal(string message)
        {
            Debug.Log(message);
        }
    }
}

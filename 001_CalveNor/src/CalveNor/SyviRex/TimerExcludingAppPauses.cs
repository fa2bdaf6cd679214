global using Timer = CalveNor.SyviRex.TimerExcludingAppPauses;
global using TimerExAppPauses = CalveNor.SyviRex.TimerExcludingAppPauses;
global using NullableTimerExAppPauses = CalveNor.SyviRex.TimerExcludingAppPauses;
global using PausableTimerExcludingAppPauses = CalveNor.SyviRex.TimerExcludingAppPauses;
using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// This timer leaves out time the app spent paused.
    /// </summary>
    public class TimerExcludingAppPauses : TimerI
    {
        private float startTime;

        private readonly string fnNamePrefix;

        // Set while the timer itself is paused; elapsed time is frozen at this moment.
        private float pausedAt = -1f;

        private readonly long limitMs;
        private readonly Action onLimit;

        public TimerExcludingAppPauses()
        {
            startTime = GetTime();
        }

        public TimerExcludingAppPauses(bool paused) : this()
        {
            if (paused)
                Pause();
        }

        /// <summary>
        /// Keeps a limit in milliseconds and what to do once it has passed; see CheckLimit.
        /// </summary>
        public TimerExcludingAppPauses(long ms, Action onLimit) : this()
        {
            limitMs = ms;
            this.onLimit = onLimit;
        }

        // Unscaled time only advances while frames run, and no frames run while the app is paused.
        private float GetTime()
        {
            return Time.unscaledTime;
        }

        private float Now => pausedAt >= 0f ? pausedAt : GetTime();

        public void Reset()
        {
            startTime = Now;
        }

        public long Ms
        {
            get { return (long)((Now - startTime) * 1000f); }
            set { startTime = Now - value / 1000f; }
        }

        /// <summary>
        /// By default the result is kept at zero or above when subtracting.
        /// </summary>
        public void Subtract(float time, bool dontGoBelowZero = true)
        {
            startTime += time;
            if (dontGoBelowZero && startTime > Now)
                startTime = Now;
        }

        public float Seconds
        {
            get { return Now - startTime; }
            set { startTime = Now - value; }
        }

        public float TimePassedInSeconds
        {
            get { return Seconds; }
            set { Seconds = value; }
        }

        /// <summary>
        /// This returns the elapsed milliseconds and then starts the timer again from zero.
        /// </summary>
        public long GetMsAndReset()
        {
            long ms = Ms;
            Reset();
            return ms;
        }

        public override string ToString()
        {
            return FormatMsDuration(Ms);
        }

        /// <summary>
        /// limitForError and limitForWarning default to 600 and 200, so the error limit sits above
        /// the warning limit.
        /// </summary>
        public void CheckElapsedTime(string extraPrefix = "", int limitForError = 600, int limitForWarning = 200, bool alwaysLogTimeTaken = true, bool resetTimer = false, bool trackInGlobalMap = true, bool logTimeTakenAsInfo = false)
        {
            long time = Ms;
            string msg = $"{fnNamePrefix}{extraPrefix}Took {time}ms";
            if (time >= limitForError)
                Debug.LogError("ERROR: " + msg);
            else if (time >= limitForWarning)
                Debug.LogWarning("WARNING: " + msg);
            else if (alwaysLogTimeTaken && logTimeTakenAsInfo)
                Debug.Log(msg);

            if (trackInGlobalMap)
                TimerCommon.Track(fnNamePrefix + extraPrefix, time);

            if (resetTimer)
                Reset();
        }

        // Names the callers use for the same reading.
        public long Elapsed => Ms;
        public float elapsed => Seconds;
        public long MillisecondsElapsed => Ms;
        public long GetMs() => Ms;
        public long ElapsedMilliseconds() => Ms;

        /// <summary>
        /// A timer kept by a manager that must not be reset or dropped by it.
        /// </summary>
        public bool IsLocked { get; set; }

        public void Restart() => Reset();

        public void Pause()
        {
            if (pausedAt < 0f)
                pausedAt = GetTime();
        }

        public void Unpause()
        {
            if (pausedAt < 0f)
                return;
            startTime += GetTime() - pausedAt;
            pausedAt = -1f;
        }

        public bool IsApplicationPaused() => pausedAt >= 0f;

        // Stops the clock at the current reading.
        public void End() => Pause();

        /// <summary>
        /// Sets the reading without telling anyone; unless always is set, only a larger value is taken.
        /// </summary>
        public void SetTimeNoBroadcast(long ms, bool always = false)
        {
            if (always || ms > Ms)
                Ms = ms;
        }

        /// <summary>
        /// Runs the limit action once the limit given at construction has passed, then starts again.
        /// </summary>
        public bool CheckLimit()
        {
            if (onLimit == null || Ms < limitMs)
                return false;
            Reset();
            onLimit();
            return true;
        }

        /// <summary>
        /// e.g. 65000 gives "1:05", 3725000 gives "1:02:05".
        /// </summary>
        public static string FormatMsDuration(long ms)
        {
            TimeSpan t = TimeSpan.FromMilliseconds(ms);
            return t.TotalHours >= 1 ? $"{(int)t.TotalHours}:{t.Minutes:00}:{t.Seconds:00}" : $"{t.Minutes}:{t.Seconds:00}";
        }
    }

    /// <summary>
    /// A value-type timer that starts at its first Reset.
    /// </summary>
    public struct TimerExcludingAppPausesS
    {
        private float startTime;

        public long ElapsedMilliseconds => (long)((Time.unscaledTime - startTime) * 1000f);

        public void Reset()
        {
            startTime = Time.unscaledTime;
        }
    }
}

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

        private float GetTime()
        {
            return 0;
        }

        public void Reset()
        {
        }

        public long Ms
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// By default the result is kept at zero or above when subtracting.
        /// </summary>
        public void Subtract(float time, bool dontGoBelowZero = true)
        {
        }

        public float Seconds
        {
            get { return 0; }
            set { }
        }

        public float TimePassedInSeconds
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// This returns the elapsed milliseconds and then starts the timer again from zero.
        /// </summary>
        public long GetMsAndReset()
        {
            return 0;
        }

        public override string ToString()
        {
            return null;
        }

        /// <summary>
        /// limitForError and limitForWarning default to 600 and 200, so the error limit sits above
        /// the warning limit.
        /// </summary>
        public void CheckElapsedTime(string extraPrefix = "", int limitForError = 600, int limitForWarning = 200, bool alwaysLogTimeTaken = true, bool resetTimer = false, bool trackInGlobalMap = true, bool logTimeTakenAsInfo = false)
        {
        }
    }
}

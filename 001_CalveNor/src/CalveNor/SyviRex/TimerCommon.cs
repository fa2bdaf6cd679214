using System.Diagnostics;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class TimerCommon
    {

        /// <summary>
        /// Calls to this are removed entirely from builds that define none of these symbols, so
        /// their arguments are never evaluated there.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void DumpAllTimes()
        {
        }

        /// <summary>
        /// The interval is in milliseconds. Calls are dropped outside editor, beta and development
        /// builds.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void DumpAllTimesEvery(int ms)
        {
        }

        /// <summary>
        /// Like the methods above, this exists only in builds that define one of these symbols.
        /// Timings are given in milliseconds.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        public static void Track(string pref, long ms)
        {
        }
    }
}

/*
 * Measures milliseconds with one Stopwatch that starts on construction and records named
 * checkpoints in times; ToString prints the total first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace CalveNor.Shared.Loader {
	internal class StartupTimer {
		public readonly Dictionary<string, long> times = new Dictionary<string, long>();
		private readonly Stopwatch sw = Stopwatch.StartNew();

		public long Ms {get {return sw.ElapsedMilliseconds;}}

		public override string ToString() {
			string s = $"Total={sw.ElapsedMilliseconds}\n";
			bool first = true;
			foreach (var kv in times) {
				if (first) {
					first = false;
				} else {
					s += "\n";
				}

				s += $"{kv.Key}={kv.Value}";
			}

			return s;
		}

		public void Reset() {
			sw.Restart();
			times.Clear();
		}

		/// <summary>
		/// Each stored value is the time since construction or the last Reset, not since the
		/// previous note. Dictionary.Add throws if a key is noted twice.
		/// </summary>
		public void NoteTime(string key = "", bool resetTimer = true, bool storeTime = true) {
			var time = sw.ElapsedMilliseconds;
			if (storeTime) { times.Add(key, time); }
		}
	}
}

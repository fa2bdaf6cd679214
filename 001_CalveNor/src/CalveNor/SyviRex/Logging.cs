/*
 * Wraps the shared Log with a fixed text prefix, and adds a scoped timer that reports how long a
 * span of work took. PrefixedLog is a small struct that holds the trimmed prefix. Its Info,
 * Warning and Error calls always forward, while its Debug methods carry Conditional attributes, so
 * their calls vanish from builds that lack the listed symbols. The throttled variants key each
 * call site by caller member and line. PrefixedLogWithTimer owns a PrefixedLog and a timer, and
 * grades the elapsed milliseconds against error and warning limits when checked, or when disposed
 * if no check came first.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CalveNor.Shared;

namespace CalveNor.SyviRex {
    public struct PrefixedLog {
        internal string prefix;

        public PrefixedLog(string prefix, bool doInitialLog = false) {
            // Trims, then adds one trailing space, so "  Audio " becomes "Audio " and messages
            // read "Audio message"; a null prefix throws at Trim.
            this.prefix = prefix.Trim() + " ";

            // With doInitialLog an empty line goes straight to Log.Info, without the prefix.
            if (doInitialLog)
                Log.Info("");
        }
        public PrefixedLog(string prefix, string initialLog) {
            this.prefix = prefix.Trim() + " ";
            Log.Info(initialLog);
        }
        public PrefixedLog(string prefix, Func<string> getInitialLog) {
            this.prefix = prefix.Trim() + " ";
            // The delegate is invoked once, here, and its text is logged as is, without the
            // prefix.
            Log.Info(getInitialLog());
        }

        /// <summary>
        /// Conditional removes each call, argument evaluation included, unless the calling code is
        /// compiled with one of these symbols.
        /// </summary>
        [Conditional("BETA_BUILD"), Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public void Debug(string message)
        {
            Log.Info(prefix + message);
        }
        [Conditional("BETA_BUILD"), Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public void DebugIf(bool cond, string message)
        {
            if (cond) {
                Log.Info(prefix + message);
            }
        }
        /// <summary>
        /// Narrower than Debug: beta builds drop these calls too.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public void DebugOncePerSecond(string message, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => DebugOncePer(1000, message, memberName, lineNumber);

        /// <summary>
        /// The compiler fills in memberName and lineNumber at the call site; they form the key
        /// memberName#lineNumber that goes with ms to PerHelper.DoEveryMs, so separate call sites
        /// in one member get separate keys.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public void DebugOncePer(int ms, string message, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => DebugEvery(ms, prefix + message, memberName, lineNumber);
        /// <summary>
        /// Static, so no prefix is added and the message is logged as given.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugEverySecond(string message, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => DebugEvery(1000, message, memberName, lineNumber);
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugEvery(int ms, string message, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => PerHelper.DoEveryMs(ms, memberName + "#" + lineNumber, () => Log.Info(message));

        /// <summary>
        /// Taking a Func defers building the text: createMessage is only invoked when DoEveryMs
        /// runs the action, not on every call.
        /// </summary>
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugEverySecond(Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => DebugEvery(1000, createMessage, memberName, lineNumber);
        [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public static void DebugEvery(int ms, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) => PerHelper.DoEveryMs(ms, memberName + "#" + lineNumber, () => Log.Info(createMessage()));

        public void Info(string message) {
            Log.Info(prefix + message);
        }

        public void Warning(string message) {
            Log.Warning(prefix + message);
        }

        public void Error(string message) {
            Log.Error(prefix + message);
        }
    }

    // Extensions, since a member named Log would hide the Log class inside PrefixedLog.
    public static class PrefixedLogExtensions {
        /// <summary>
        /// An info line, or with always false only a debug line.
        /// </summary>
        public static void Log(this PrefixedLog log, string message, bool always = true) {
            // With always false the line goes through Debug, so it disappears in builds without
            // Debug's symbols.
            if (always)
                log.Info(message);
            else
                log.Debug(message);
        }

        public static void LogError(this PrefixedLog log, string message) {
            log.Error(message);
        }

        public static void PrefixedDebugLog(this PrefixedLog log, string message) {
            log.Debug(message);
        }
    }

    public class PrefixedLogWithTimer : IDisposable {
        PrefixedLog log;
        TimerExcludingAppPausesS timer;

        /// <summary>
        /// Millisecond thresholds: elapsed time at or above limitForError logs an error, otherwise
        /// at or above limitForWarning a warning.
        /// </summary>
        readonly int limitForError;
        readonly int limitForWarning;
        /// <summary>
        /// Set by CheckElapsedTime so that Dispose does not report a second time.
        /// </summary>
        bool timeTakenWasChecked;
        readonly bool logTimeTakenAlways;
        readonly bool logTimeTakenAsInfo;

        /// <summary>
        /// keepWithinSessionOnly marks logs that are not worth keeping past this session; nothing is kept here.
        /// </summary>
        public PrefixedLogWithTimer(string prefix, bool logTimeTakenAsInfo = false, bool logTimeTakenAlways = true, int limitForError = 600, int limitForWarning = 200, bool keepWithinSessionOnly = false) {
            log = new PrefixedLog(prefix);
            timer.Reset();
            this.logTimeTakenAsInfo = logTimeTakenAsInfo;
            this.logTimeTakenAlways = logTimeTakenAlways;
            this.limitForError = limitForError;
            this.limitForWarning = limitForWarning;
        }

        public void Add(string message) {
            log.Debug(message);
        }

        [Conditional("UNITY_EDITOR")]
        public void AddIfUnityEditor(string message) {
            log.Debug(message);
        }

        public static PrefixedLogWithTimer DoStartupProfiling(string prefix) {
            // Startup spans use tighter limits of 100 and 50 ms and stay silent under 50 ms, yet
            // CheckElapsedTime still tracks them in Analytics.
            var pwt = new PrefixedLogWithTimer($"{prefix}", logTimeTakenAsInfo:true, logTimeTakenAlways:false, limitForError:100, limitForWarning:50);
            pwt.timeTakenWasChecked = false;
            return pwt;
        }

        public long Ms => timer.ElapsedMilliseconds;

        /// <summary>
        /// Reads and restarts in one step, for timing consecutive sections.
        /// </summary>
        public long GetMsAndReset() {
            var ms = timer.ElapsedMilliseconds;
            timer.Reset();
            return ms;
        }

        public void Reset() {
            timer.Reset();
        }

        /// <summary>
        /// Negative limits fall back to the instance's own. For example, with 600 and 200, 250 ms
        /// logs a warning, 700 ms an error, and 100 ms logs as info or debug only when
        /// logTimeTakenAlways is set.
        /// </summary>
        public void CheckElapsedTime(string extraPrefix = "", int limitForError = -1, int limitForWarning = -1, bool resetTimer = false, bool trackInGlobalMap = true) {
            timeTakenWasChecked = true;

            if (limitForError < 0) {
                limitForError = this.limitForError;
            }

            if (limitForWarning < 0) {
                limitForWarning = this.limitForWarning;
            }

            var time = Ms;
            var msg = $"{log.prefix}{extraPrefix}Took {time}ms";
            if (time >= limitForError) {
                log.Error($"ERROR: {msg}");
            } else if (time >= limitForWarning) {
                log.Warning($"WARNING: {msg}");
            } else if (logTimeTakenAlways){
                if (logTimeTakenAsInfo) {
                    log.Info(msg);
                } else {
                    log.Debug(msg);
                }
            }

            // Every check, whether it logged or not, reports the time under prefix plus
            // extraPrefix unless trackInGlobalMap is false.
            if (trackInGlobalMap) {
                log.Debug($"tracked in map so far with {extraPrefix}");
                Analytics.TrackTime(log.prefix + extraPrefix, time);
            }

            // Resetting here lets one timer report several sections in a row, each measured from
            // the previous check.
            if (resetTimer) {
                Reset();
            }
        }

        public void Dispose() {
            // In a using block this gives one report at the end, unless the caller already
            // checked.
            if (!timeTakenWasChecked) {
                CheckElapsedTime();
            }
        }

        [Conditional("BETA_BUILD"), Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
        public void Debug(string message)
        {
            log.Debug(message);
        }
        public void Info(string message) {
            log.Info(message);
        }
        public void Warning(string message) {
            log.Warning(message);
        }
        public void Error(string message) {
            log.Error(message);
        }
    }
}

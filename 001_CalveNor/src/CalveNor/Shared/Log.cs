using System;
using System.Diagnostics;
using UnityEngine;

#pragma warning disable 0649

namespace CalveNor.Shared {
    public class Log {
        internal enum Type {
            Debug,
            Info,
            Warning,
            Error
        }

        internal static event Action<Type, string> MessageAppender;

        internal static event Action<Exception> ExceptionAppender;

        [Conditional("BETA_BUILD")]
        [Conditional("DEVELOPMENT_BUILD")]
        [Conditional("UNITY_EDITOR")]
        public static void Debug(string message) {
            InternalLog(Type.Debug, LogType.Log, message);
        }

        public static void Info(string message) {
            InternalLog(Type.Info, LogType.Log, message);
        }

        public static void Warning(string message) {
            InternalLog(Type.Warning, LogType.Warning, message);
        }

        public static void Error(string message) {
            InternalLog(Type.Error, LogType.Error, message);
        }

        public static void Exception(Exception e) {
            if (!initialized) {
                return;
            }

            RunOnMainThread(() => {
                Error(e.ToString());
                ExceptionAppender?.Invoke(e);
            });
        }

        private static void InternalLog(Type logType, LogType unityLogType, string message) {
            if (!initialized) {
                return;
            }

            RunOnMainThread(() => {
                string m = $"[{Time.time:0.00000}s F {Time.frameCount}] {message}";
                switch (unityLogType) {
                    case LogType.Warning:
                        UnityEngine.Debug.LogWarning(m);
                        break;
                    case LogType.Error:
                        UnityEngine.Debug.LogError(m);
                        break;
                    default:
                        UnityEngine.Debug.Log(m);
                        break;
                }

                MessageAppender?.Invoke(logType, m);
            });
        }

        /// <summary>
        /// Off the main thread the callback waits for ThreadUtil's next Update.
        /// </summary>
        private static void RunOnMainThread(Action callback) {
            if (!isPlaying || Utils.ThreadUtil.mainThread == null || Utils.ThreadUtil.runningOnMainThread) {
                callback();
            } else {
                Utils.ThreadUtil.RunOnMainThread(callback);
            }
        }

        public static void Initialize() {
            initialized = true;
            isPlaying = Application.isPlaying;
            FilterLogging(false);
        }

        private static bool initialized;
        private static bool isPlaying;

        private static void FilterLogging(bool filter) {
            if (filter) {
#if !BETA_BUILD && !DEVELOPMENT_BUILD
                MessageAppender = (a, b) => {};
                ExceptionAppender = (a) => {};
#endif
            }
        }
    }
}

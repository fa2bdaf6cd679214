// Stand-in for UnityEngine.Debug: logs go to standard error so the host's standard output stays its own.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		/// <summary>
		/// Fixed at true in this stub, whereas Unity gives false in non-development player builds.
		/// </summary>
		public static bool isDebugBuild => true;

		public static ILogger unityLogger { get; } = new Logger();

		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + message);
		}

		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogException(Exception exception) => Write("Exception: ", exception);
		public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
		public static void LogAssertion(object message) => Write("Assertion: ", message);
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
		/// <summary>
		/// Draw calls and Break do nothing in this stub, unlike Unity, which draws lines in the
		/// Scene view and pauses the Editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
		void Log(object message);
	}

	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;

		public void Log(object message)
		{
			if (logEnabled)
				Debug.Log(message);
		}
	}
}

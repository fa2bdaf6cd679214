using System;
using System.Collections.Generic;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// The developer options: switches read by the framework and values registered by the games.
    /// No panel shows them in this build.
    /// </summary>
    public class DebugOptions
    {
        public static DebugOptions instance;
        public static DebugOptions Instance => instance ??= new DebugOptions();

        public bool debugSwipeDetection;

        public class Category
        {
            public string name;
            public readonly List<(string label, Func<string> getText, Action<string> onSet, Action<object> onTap)> entries = new List<(string, Func<string>, Action<string>, Action<object>)>();

            /// <summary>
            /// An entry showing getText(); onSet takes a typed value and onTap a tap on it, either may be null.
            /// </summary>
            public void Add(string label, Func<string> getText, Action<string> onSet, Action<object> onTap)
            {
                entries.Add((label, getText, onSet, onTap));
            }
        }

        /// <summary>
        /// onChange gets each value the panel sets and gives back the text shown beside the label.
        /// </summary>
        public readonly List<(string label, Category cat, Func<float, string> onChange)> options = new List<(string, Category, Func<float, string>)>();

        public static void RegisterOptionsFloat(Func<float, string> onChange, string label, float value, float max, Category cat = null, float interval = 0f)
        {
            Instance.options.Add((label, cat, onChange));
        }

        // Rebuilds the panel, which this build does not have.
        public void ResetUI()
        {
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using CalveNor.SyviRex;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace CalveNor.Games.Z048
{
    /// <summary>
    /// A sequence that first waits the seconds its animations need; killing it kills what it holds.
    /// </summary>
    public class ScopedKillable
    {
        readonly Sequence sequence = DOTween.Sequence();

        public void AddSecondsUntilComplete(float seconds) => sequence.AppendInterval(seconds);

        public ScopedKillable Append(Sequence next)
        {
            sequence.Append(next);
            return this;
        }

        public Sequence AsSequence() => sequence;
    }

    public static class RandomEnumValues
    {
        /// <summary>
        /// One of the type's values: an enum's members, or the named static values of a struct.
        /// </summary>
        public static T GetRandomEnumValue<T>()
        {
            T[] values = typeof(T).IsEnum ? (T[])Enum.GetValues(typeof(T))
                : typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(T)).Select(p => (T)p.GetValue(null)).ToArray();
            return values[UnityEngine.Random.Range(0, values.Length)];
        }
    }

    public class RestartLevelArguments
    {
        public bool shouldResume;
    }

    /// <summary>
    /// Arguments left for the next start of a level, by key.
    /// </summary>
    public static class Defer
    {
        public static readonly ConcurrentDictionary<string, object> Arguments = new ConcurrentDictionary<string, object>();
    }

    public static class JF
    {
        public enum RemoteFlag
        {
            WorkingUndo
        }

        /// <summary>
        /// Remote flags; a fetch brings no new values, so each flag reads the default the caller gives.
        /// </summary>
        public static class RemoteFlags
        {
            public static bool GetOrDefault(RemoteFlag flag, bool defaultValue) => defaultValue;
        }
    }

    public static class Z048Extensions
    {
        /// <summary>
        /// Sets the phrases once the level has started, when the model behind them exists.
        /// </summary>
        public static void OnSetPhrase(this MonoBehaviour me, Action<MonoBehaviour> onSet) =>
            me.DoPrefixedAsyncCall(() => onSet(me));

        /// <summary>
        /// Texts under the transform named as phrases get the localised phrase the function picks.
        /// </summary>
        public static void SetPhrases(this Transform me, Func<object, string> phraseOf)
        {
            foreach (TMP_Text text in me.GetComponentsInChildren<TMP_Text>(true).Where(t => t.name.Contains("Phrase")))
                text.text = I2.Loc.ScriptLocalization.Get(phraseOf(text)) ?? phraseOf(text);
        }

        public static void DoPrefixedAsyncCall(this MonoBehaviour me, Action action) =>
            me.DoAfterDelay(0f, action);

        public static void DoPrefixedAsyncCallDelayed(this MonoBehaviour me, int milliseconds, Action action) =>
            me.DoAfterDelay(milliseconds / 1000f, action);

        public static Sequence AlsoDo(this Sequence sequence, Action action) =>
            sequence.AppendCallback(() => action()).Play();

        public static Node ToNode(this Vector2Int pos, Grid2D<Node> nodes) => nodes[pos.x, pos.y];

        public static Vector2 ToNodePosition(this Vector2Int pos, Grid2D<Node> nodes) => nodes[pos.x, pos.y].Pos;

        public static Vector2 xy(this Vector3 v) => new Vector2(v.x, v.y);

        public static int ToAggressiveness(this DifficultyAggressiveness aggressiveness) =>
            Mathf.Clamp((int)aggressiveness + 1, 1, 3);
    }
}

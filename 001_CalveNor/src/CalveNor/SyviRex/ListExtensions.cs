/*
 * Extension helpers for lists and sequences: lookup, chunking, string joining, shuffling, random
 * picks, removal from either end, mapping and picking elements by a score. Shuffle and the random
 * picks draw from Unity's shared UnityEngine.Random unless a System.Random is passed, which gives
 * a seeded, repeatable choice. String output is layered: AsString calls AsString2, which calls
 * Join. GroupSelect and Map return lazy LINQ queries that run only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Random = System.Random;

namespace CalveNor.SyviRex
{
    public static class ListExtensions
    {
        /// <summary>
        /// Returns -1 when no element matches, the same convention as IList.IndexOf.
        /// </summary>
        /// <summary>
        /// Any, over a sequence walked once.
        /// </summary>
        public static bool AnyM<T>(this IEnumerable<T> l, Func<T, bool> predicate) => l.Any(predicate);

        /// <summary>
        /// The element at i, with i held inside the list's bounds.
        /// </summary>
        public static T BoundIndex<T>(this IList<T> l, int i) => l[Math.Clamp(i, 0, l.Count - 1)];

        /// <summary>
        /// Scans from index 0 and stops at the first match, so with duplicates the lowest index
        /// wins and later elements are never tested.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (var i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return i;
            return -1;
        }
        /// <summary>
        /// Chunks consecutive elements by integer division of each index: 7 elements with groupSize
        /// 3 give indices 0-2, 3-5 and 6, that is chunks of 3, 3 and 1. A groupSize of 0 throws
        /// DivideByZeroException, but only once the result is enumerated.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> GroupSelect<T>(this IEnumerable<T> list, int groupSize)
        {
            return list.Select((x, i) => new { x, i })
                .GroupBy(x => x.i / groupSize)
                .Select(g => g.Select(x => x.x));
        }
        /// <summary>
        /// Shallow copy: both lists hold the same element references, so adding or removing items
        /// in one does not touch the other.
        /// </summary>
        public static List<V> Copy<V>(this List<V> l)
        {
            return l.Select(x => x).ToList();
        }
        public static void ForEach<T>(this IEnumerable<T> sequence,
                                           Action<T> action)
        {
            foreach (var item in sequence)
                action(item);
        }
        public static string AsString<V>(this IEnumerable<V> l)
        {
            return $"{l.AsString2()}";
        }
        /// <summary>
        /// Without a separator the text is ", "-joined and has no brackets. With a separator it is
        /// wrapped in brackets, so [1,2,3] gives "1, 2, 3" here and "[1;2;3]" with ";".
        /// </summary>
        public static string AsString2<V>(this IEnumerable<V> l)
        {
            return $"{l.Join()}";
        }
        public static string AsString2<V>(this IEnumerable<V> l, string separator)
        {
            return $"[{l.Join(separator)}]";
        }
        /// <summary>
        /// Calls ToString on each element, so a null element throws NullReferenceException.
        /// </summary>
        public static string Join<V>(this IEnumerable<V> l, string separator = ", ")
        {
            return $"{string.Join(separator, l.Select(x => x.ToString()))}";
        }
        public static string Join<V>(this IEnumerable<V> l, Func<V, string> mapping, string separator = ", ")
        {
            return $"{string.Join(separator, l.Select(mapping))}";
        }

        /// <summary>
        /// Fisher–Yates shuffle. Unity's int Range leaves out its upper bound, so index lies in [i,
        /// Count-1] and an element may stay where it is. With 3 items, step 0 picks from 0..2, step
        /// 1 from 1..2, and step 2 keeps the last item.
        /// </summary>
        public static void Shuffle<V>(this IList<V> l)
        {
            for (var i = 0; i < l.Count; i++)
            {
                var index = UnityEngine.Random.Range(i, l.Count);
                var item = l[i];
                l[i] = l[index];
                l[index] = item;
            }
        }

        /// <summary>
        /// Shuffles a new list and leaves the source in its original order.
        /// </summary>
        public static List<V> Shuffled<V>(this IEnumerable<V> l)
        {
            var ret = l.ToList<V>();
            ret.Shuffle();
            return ret;
        }

        /// <summary>
        /// keySelector runs on both elements in every comparison, and a null key throws when
        /// CompareTo is called on it.
        /// </summary>
        public static void Sort<V, T>(this List<V> l, Func<V, T> keySelector) where T : IComparable
        {
            l.Sort((x, y) => keySelector(x).CompareTo(keySelector(y)));
        }

        /// <summary>
        /// Gives an index in [0, Count). On an empty collection no index is valid, so the element
        /// lookups below throw.
        /// </summary>
        public static int GetRandomIndex<T>(this ICollection<T> l)
        {
            return UnityEngine.Random.Range(0, l.Count);
        }
        /// <summary>
        /// Count() walks the sequence once and ElementAt walks it again, so the sequence must give
        /// the same items both times.
        /// </summary>
        public static int GetRandomIndex<T>(this IEnumerable<T> l)
        {
            return UnityEngine.Random.Range(0, l.Count());
        }

        public static T GetRandomElement<T>(this IList<T> l)
        {
            return l[l.GetRandomIndex()];
        }
        public static T GetRandomElement<T>(this ICollection<T> l)
        {
            return l.ElementAt(l.GetRandomIndex());
        }
        public static T GetRandomElement<T>(this IEnumerable<T> l)
        {
            return l.ElementAt(l.GetRandomIndex());
        }

        /// <summary>
        /// System.Random.Next also leaves out its upper bound; a Random with a fixed seed gives the
        /// same picks on every run.
        /// </summary>
        public static int GetRandomIndex<T>(this ICollection<T> l, Random rand)
        {
            return rand.Next(0, l.Count);
        }
        public static int GetRandomIndex<T>(this IEnumerable<T> l, Random rand)
        {
            return rand.Next(0, l.Count());
        }

        public static T GetRandomElement<T>(this IList<T> l, Random rand)
        {
            return l[l.GetRandomIndex(rand)];
        }
        public static T GetRandomElement<T>(this ICollection<T> l, Random rand)
        {
            return l.ElementAt(l.GetRandomIndex(rand));
        }
        public static T GetRandomElement<T>(this IEnumerable<T> l, Random rand)
        {
            return l.ElementAt(l.GetRandomIndex(rand));
        }

        /// <summary>
        /// Last() on an empty list throws InvalidOperationException before anything is removed;
        /// PopLast below does the same steps.
        /// </summary>
        public static T RemoveLast<T>(this IList<T> l)
        {
            var ret = l.Last();
            l.RemoveAt(l.Count - 1);
            return ret;
        }
        public static T PopLast<T>(this IList<T> l)
        {
            var ret = l.Last();
            l.RemoveAt(l.Count - 1);
            return ret;
        }
        /// <summary>
        /// Removing index 0 shifts every later element down one place; an empty list throws.
        /// </summary>
        public static T RemoveFirst<T>(this IList<T> l)
        {
            var ret = l[0];
            l.RemoveAt(0);
            return ret;
        }

        /// <summary>
        /// Only shrinks: a newSize at or above Count changes nothing. With 10 items and newSize 4,
        /// the six items from index 4 on are removed.
        /// </summary>
        public static void Resize<T>(this List<T> l, int newSize)
        {
            if (newSize >= l.Count)
                return;

            l.RemoveRange(newSize, l.Count - newSize);
        }

        /// <summary>
        /// Works on a copy, so the source is unchanged; an empty source throws through RemoveLast.
        /// </summary>
        public static IEnumerable<T> WithoutLast<T>(this IEnumerable<T> l)
        {
            var ret = l.ToList();
            ret.RemoveLast();
            return ret;
        }
        public static void RemoveFirst<T>(this List<T> l, int n)
        {
            l.RemoveRange(0, n);
        }

        public static IEnumerable<TResult> Map<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector)
        {
            return source.Select(selector);
        }

        public static IEnumerable<TResult> Map<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return source.Select(selector);
        }

        public static List<TResult> MapToList<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return source.Select(selector).ToList();
        }
        /// <summary>
        /// Strict &gt; keeps the first of tied elements. An empty sequence gives default(T), and so
        /// does one where every score is int.MinValue, because no score beats the starting value.
        /// </summary>
        public static T MaxElement<T>(this IEnumerable<T> col, Func<T, int> selector)
        {
            var maxScore = int.MinValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                int v = selector(item);
                if (v > maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        /// <summary>
        /// float.MinValue is the lowest finite float, so an element scoring negative infinity is
        /// never picked, and NaN scores fail every comparison and are skipped.
        /// </summary>
        public static T MaxElement<T>(this IEnumerable<T> col, Func<T, float> selector)
        {
            var maxScore = float.MinValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                float v = selector(item);
                if (v > maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        public static T MaxElement<T>(this IEnumerable<T> col, Func<T, double> selector)
        {
            var maxScore = double.MinValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                double v = selector(item);
                if (v > maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        /// <summary>
        /// Mirror of MaxElement using &lt;: maxScore holds the lowest score so far, the first of
        /// equal lows wins, and an empty sequence gives default(T).
        /// </summary>
        public static T MinElement<T>(this IEnumerable<T> col, Func<T, int> selector)
        {
            var maxScore = int.MaxValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                int v = selector(item);
                if (v < maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        public static T MinElement<T>(this IEnumerable<T> col, Func<T, float> selector)
        {
            var maxScore = float.MaxValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                float v = selector(item);
                if (v < maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        public static T MinElement<T>(this IEnumerable<T> col, Func<T, double> selector)
        {
            var maxScore = double.MaxValue;
            var maxElement = default(T);
            var isSet = false;
            foreach (var item in col)
            {
                double v = selector(item);
                if (v < maxScore)
                {
                    maxScore = v;
                    maxElement = item;
                    isSet = true;
                }
            }
            return isSet ? maxElement : default;
        }
        /// <summary>
        /// Uses each collection's own Add, so a List keeps duplicates and a HashSet drops them.
        /// </summary>
        public static void AddAll<V>(this ICollection<V> l, IEnumerable<V> other)
        {
            foreach (var item in other)
            {
                l.Add(item);
            }
        }

        public static T RandomElement2<T>(this IList<T> l) => l.GetRandomElement();

        /// <summary>
        /// Draws one index and returns it with its element, so the caller knows which slot was
        /// picked.
        /// </summary>
        public static (T, int) RandomElement2WithIndex<T>(this IList<T> l)
        {
            int i = l.GetRandomIndex();
            return (l[i], i);
        }
    }
}

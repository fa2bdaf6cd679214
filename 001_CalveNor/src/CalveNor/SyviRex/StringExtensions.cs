/*
 * Adds string helpers for invariant casing, truncation, substring search, random picks and
 * shuffling. The truncation helpers share one pattern: find an index, return the source unchanged
 * when nothing is found, otherwise take the Substring up to that index, optionally extended past
 * the delimiter. Random picks go through GetRandomIndex, using UnityEngine.Random or a supplied
 * System.Random, and Shuffled builds on it. RemoveFirst(string) delegates to ReplaceFirst, and the
 * string TruncateAfterN uses CountSubstr as its guard.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System;
using System.Globalization;

namespace CalveNor.SyviRex
{
    public static class StringExtensions
    {
        /// <summary>
        /// The invariant culture keeps results the same on every device locale, for example under
        /// Turkish dotted and dotless i rules.
        /// </summary>
        public static string ToUpperSafe(this string value) => value.ToUpper(CultureInfo.InvariantCulture);

        public static string ToLowerSafe(this string value) => value.ToLower(CultureInfo.InvariantCulture);

        public static char ToUpperSafe(this char value) => value.ToString().ToUpperSafe()[0];

        public static char ToLowerSafe(this char value) => value.ToString().ToLowerSafe()[0];

        public static string ToUpperFirst(this string s)
        {
            // Null is turned into an empty string, not returned as null.
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            char[] a = s.ToCharArray();
            // Unlike ToUpperSafe, char.ToUpper here uses the current culture.
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }

        public static string Truncate(this string value, int maxLength, string suffix = "...")
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // The suffix counts toward maxLength: "hello world" with 8 keeps 5 chars and gives
            // "hello...". When maxLength is shorter than the suffix, only the suffix is returned.
            int strLength = maxLength - suffix.Length;

            return value.Length <= maxLength
                ? value
                : value.Substring(0, strLength < 0 ? 0 : strLength) + suffix;
        }

        public static MyStringReader AsReader(this string s) => new MyStringReader(s);

        /// <summary>
        /// Encoding.GetBytes never writes the preamble, so the stream holds the UTF-8 bytes with no
        /// byte order mark.
        /// </summary>
        public static MemoryStream AsStream(this string s)
            => new MemoryStream(new UTF8Encoding(true).GetBytes(s));

        /// <summary>
        /// The integer Range excludes its upper bound, giving 0 to Length-1; an empty string yields
        /// 0, so GetRandomElement then throws.
        /// </summary>
        public static int GetRandomIndex(this string s) => UnityEngine.Random.Range(0, s.Length);

        public static int GetRandomIndex(this string s, System.Random rand) => rand.Next(0, s.Length);


        public static char GetRandomElement(this string s) => s[s.GetRandomIndex()];

        public static char GetRandomElement(this string s, System.Random rand) => s[s.GetRandomIndex(rand)];

        public static string Shuffled(this string s)
        {
            string ret = "";
            List<int> usedIndices = new List<int>();
            // Rejection sampling: an index is redrawn until it is unused, so each character
            // appears once and the result is a permutation. Draws get slower as fewer indices
            // remain.
            while (ret.Length < s.Length)
            {
                int randIndex = s.GetRandomIndex();
                while (usedIndices.Contains(randIndex))
                    randIndex = s.GetRandomIndex();
                usedIndices.Add(randIndex);
                ret += s[randIndex];
            }
            return ret;
        }

        public static string Reversed(this string s)
        {
            char[] arr = s.ToCharArray();
            Array.Reverse(arr);
            return new string(arr);
        }

        public static string RemoveFirst(this string s, char c)
        {
            int firstCharInd = s.IndexOf(c);
            // Example: "banana".RemoveFirst('a') gives "bnana".
            return firstCharInd == -1 ? s : s.Remove(firstCharInd, 1);
        }

        public static string RemoveFirst(this string s, string substring)
            => s.ReplaceFirst(substring, "");

        public static string ReplaceFirst(this string s, string search, string replace)
        {
            // IndexOf(string) without a StringComparison compares with the current culture;
            // "a-b-c" with "-" and "+" gives "a+b-c".
            int firstTextInd = s.IndexOf(search);
            return firstTextInd == -1
                ? s
                : s.Substring(0, firstTextInd) + replace
                + s.Substring(firstTextInd + search.Length);
        }

        /// <summary>
        /// TruncateAtFirst("hello, world", ',') = "hello"<br/>
        /// TruncateAtFirst("hello, world", ',', true) = "hello,"<br/>
        /// TruncateAtFirst("hello, world", '!') = "hello, world"
        /// </summary>
        public static string TruncateAtFirst(this string source, char character, bool includeCharacter = false)
        {
            int index = source.IndexOf(character);

            if (index == -1) return source;

            return source.Substring(0, index + (includeCharacter ? 1 : 0));
        }

        /// <summary>
        /// <code>
        /// Console.WriteLine(source);
        /// Console.WriteLine(source.TruncateAfterN(',', 2));
        /// Console.WriteLine(source.TruncateAfterN(',', 2, true));
        /// 
        /// // outputs:
        /// // a,b,c,d,e
        /// // a,b
        /// // a,b,
        /// </code>
        /// </summary>
        public static string TruncateAfterN(
            this string source, char character, int count, bool includeFinalCharacter = false)
        {
            // With count 0 the guard passes, Skip(-1) skips nothing, and the first occurrence is
            // used; if none exists, First throws.
            if (source.Count(x => x == character) < count)
                return source;

            return source.Substring(0,
                source.Select((x, i) => new { Char = x, Index = i })
                .Where(x => x.Char == character)
                .Skip(count-1).First().Index
                + (includeFinalCharacter ? 1 : 0));
        }

        public static string TruncateAtFirst(this string source, string searchString, bool includeSearchString = false)
        {
            // includeSearchString extends the cut by the full search length, not by one.
            int index = source.IndexOf(searchString);

            if (index == -1) return source;

            return source.Substring(0, index + (includeSearchString ? searchString.Length : 0));
        }

        public static string TruncateAfterN(
            this string source, string separator, int count, bool includeFinalSeparator = false)
        {
            // The guard counts with CountSubstr, but positions below are found by testing
            // StartsWith at each index.
            if (source.CountSubstr(separator) < count)
                return source;

            // Every index where the rest of the string starts with separator is a candidate:
            // "a--b--c" with "--" and 2 gives candidates 1 and 4, so "a--b", or "a--b--" when
            // including.
            return source.Substring(0,
                source.Select((x, i) => new { Char = x, Index = i })
                .Where(x =>  source.Substring(x.Index).StartsWith(separator))
                .Skip(count-1).First().Index
                + (includeFinalSeparator ? separator.Length : 0));
        }

        public static string TruncateAtFirstOfAnyOf(this string source, char[] separators, bool includeFinalCharacter = false)
        {
            // DefaultIfEmpty(-1) turns "no separator found" into the same -1 sentinel that IndexOf
            // uses. "key=val;x" with "=;" gives "key".
            int firstIndex = source
                .Select((c, i) => new { Char = c, Index = i })
                .Where(x => separators.Contains(x.Char))
                .Select(x => x.Index)
                .DefaultIfEmpty(-1)
                .First();

            if (firstIndex == -1) return source;

            return source.Substring(0, firstIndex + (includeFinalCharacter ? 1 : 0));
        }

        public static string TruncateAtFirstOfAnyOf(this string source, string separators, bool includeFinalCharacter = false)
        => source.TruncateAtFirstOfAnyOf(separators.ToCharArray(), includeFinalCharacter);


        /// <summary>
        /// The string repeated n times, e.g. "#".Extend(3) gives "###".
        /// </summary>
        public static string Extend(this string s, int n) => string.Concat(Enumerable.Repeat(s, Math.Max(n, 0)));

        /// <summary>
        /// Non-overlapping occurrences of sub.
        /// </summary>
        public static int CountSubstr(this string s, string sub)
        {
            int count = 0;
            // Each search starts after the previous match, so "aaaa" with "aa" counts 2. The
            // comparison is ordinal.
            for (int i = s.IndexOf(sub, StringComparison.Ordinal); i >= 0; i = s.IndexOf(sub, i + sub.Length, StringComparison.Ordinal))
                count++;
            return count;
        }

        public static int GetFirstInteger(this string s)
        {
            // Only the first run of digits is parsed, so a sign is ignored: "x-42y7" gives 42.
            // With no digit, or a run too large for int, Parse throws.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(s, @"\d+").Value);
        }


        /// <summary>
        /// Example: "a,,b," split on ',' gives ["a", "b"].
        /// </summary>
        public static string[] SplitNoEmptyItems(this string s, char separator) => s.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
    }
}

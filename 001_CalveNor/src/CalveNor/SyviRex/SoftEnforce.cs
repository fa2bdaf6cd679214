/*
 * Condition checks that each wrap a comparison, null, emptiness or sequence test in a lambda and
 * return whatever EnforceInternal reports for it. Because the test is a lambda, it runs only when
 * EnforceInternal invokes it, using the values captured at the call. Most checks come in pairs:
 * one takes a ready message, the other a Func<string> so the caller can leave building the text to
 * a factory. The compiler fills memberName and lineNumber with the calling member and line unless
 * the caller passes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static partial class SoftEnforce
    {
        #region Ranges & Relations

        /// <summary>
        /// The range is half-open: minInclusive passes and maxExclusive fails, so InRange(5, 0, 5)
        /// is false and InRange(0, 0, 5) is true. The test calls val.CompareTo, so a null val of a
        /// reference type throws when the test runs.
        /// </summary>
        public static bool InRange<T>(T val, T minInclusive, T maxExclusive, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => val.CompareTo(minInclusive) >= 0 && val.CompareTo(maxExclusive) < 0, message, memberName, lineNumber);

        public static bool InRange<T>(T val, T minInclusive, T maxExclusive, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => val.CompareTo(minInclusive) >= 0 && val.CompareTo(maxExclusive) < 0, createMessage, memberName, lineNumber);

        /// <summary>
        /// These relational checks call CompareTo on the left value with the right one, and only
        /// the sign of the result decides. For example, LessThan(3, 3) fails while
        /// LessThanOrEqual(3, 3) passes.
        /// </summary>
        public static bool LessThan<T>(T left, T right, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) < 0, message, memberName, lineNumber);

        public static bool LessThan<T>(T left, T right, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) < 0, createMessage, memberName, lineNumber);

        public static bool GreaterThan<T>(T left, T right, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) > 0, message, memberName, lineNumber);

        public static bool GreaterThan<T>(T left, T right, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) > 0, createMessage, memberName, lineNumber);

        public static bool LessThanOrEqual<T>(T left, T right, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) <= 0, message, memberName, lineNumber);

        public static bool LessThanOrEqual<T>(T left, T right, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) <= 0, createMessage, memberName, lineNumber);

        public static bool GreaterThanOrEqual<T>(T left, T right, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) >= 0, message, memberName, lineNumber);

        public static bool GreaterThanOrEqual<T>(T left, T right, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : IComparable<T> =>
            EnforceInternal(() => left.CompareTo(right) >= 0, createMessage, memberName, lineNumber);

        /// <summary>
        /// Uses the static object.Equals: two nulls are equal and one null is not. Otherwise
        /// actual.Equals(expected) decides. Value types are boxed, so the type's own Equals
        /// override is used.
        /// </summary>
        public static bool Equal<T>(T actual, T expected, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => Equals(actual, expected), message, memberName, lineNumber);

        public static bool Equal<T>(T actual, T expected, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => Equals(actual, expected), createMessage, memberName, lineNumber);

        public static bool NotEqual<T>(T actual, T expected, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => !Equals(actual, expected), message, memberName, lineNumber);


        #endregion

        #region null, empty

        /// <summary>
        /// With only a class constraint, != here compares references and ignores any operator
        /// overload on T. A destroyed UnityEngine.Object therefore still counts as not null.
        /// </summary>
        public static bool NotNull<T>(T val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : class =>
            EnforceInternal(() => val != null, message, memberName, lineNumber);

        public static bool NotNull<T>(T val, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : class =>
            EnforceInternal(() => val != null, createMessage, memberName, lineNumber);

        public static bool Null<T>(T val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : class =>
            EnforceInternal(() => val == null, message, memberName, lineNumber);

        public static bool Null<T>(T val, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) where T : class =>
            EnforceInternal(() => val == null, createMessage, memberName, lineNumber);

        /// <summary>
        /// For a null collection, val?.Count is null and null == 0 is false, so a null collection
        /// fails Empty. NullOrEmpty below accepts it.
        /// </summary>
        public static bool Empty<T>(ICollection<T> val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => val?.Count == 0, message, memberName, lineNumber);

        public static bool NullOrEmpty<T>(ICollection<T> val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => val == null || val.Count == 0, message, memberName, lineNumber);

        /// <summary>
        /// Null fails here and in NotNullOrEmpty, whose test is the same. Any() reads at most the
        /// first element, so a lazy sequence is only started, not walked through.
        /// </summary>
        public static bool NotEmpty<T>(IEnumerable<T> val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => val?.Any() == true, message, memberName, lineNumber);

        public static bool NotNullOrEmpty<T>(IEnumerable<T> val, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => val?.Any() == true, message, memberName, lineNumber);

        #endregion

        #region Others

        /// <summary>
        /// The test is a constant false, so the result is whatever EnforceInternal gives for a
        /// failed condition.
        /// </summary>
        public static bool Fail(string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => false, message, memberName, lineNumber);

        /// <summary>
        /// Passes when condition is false. The bool is evaluated at the call site before the call,
        /// not inside the lambda.
        /// </summary>
        public static bool False(bool condition, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => !condition, message, memberName, lineNumber);

        public static bool False(bool condition, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => !condition, createMessage, memberName, lineNumber);

        public static bool True(bool condition, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => condition, message, memberName, lineNumber);

        public static bool True(bool condition, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => condition, createMessage, memberName, lineNumber);

        /// <summary>
        /// Two null sequences pass and exactly one null fails. Otherwise Enumerable.SequenceEqual
        /// compares element by element with the default equality, so length and order must both
        /// match; for example, [1, 2] against [2, 1] fails.
        /// </summary>
        public static bool SequenceEqual<T>(IEnumerable<T> expected, IEnumerable<T> actual, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => (expected == null && actual == null) || (expected != null && actual != null && expected.SequenceEqual(actual)), message, memberName, lineNumber);

        public static bool SequenceEqual<T>(IEnumerable<T> expected, IEnumerable<T> actual, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = default) =>
            EnforceInternal(() => (expected == null && actual == null) || (expected != null && actual != null && expected.SequenceEqual(actual)), createMessage, memberName, lineNumber);

        #endregion

    }
}

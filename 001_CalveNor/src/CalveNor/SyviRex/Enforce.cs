/*
 * Offers static check methods, each taking the values to test, an optional message or message
 * factory, and the caller's member name and line number. The compiler fills in the last two
 * through CallerMemberName and CallerLineNumber when the caller leaves them out. Every overload
 * here returns false without reading any of its arguments, so a caller that branches on the result
 * always takes the false path. The class keeps no state, so the checks can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CalveNor.SyviRex
{
  public static class Enforce
  {
    /// <summary>
    /// The parameter names give a half-open range: minInclusive is allowed and maxExclusive is not,
    /// so for val 5 with bounds 0 and 5 the names describe a value out of range. The constraint T :
    /// IComparable&lt;T&gt; limits T to types that compare with themselves, such as int or string.
    /// The body returns false for any input.
    /// </summary>
    public static bool InRange<T>(
        T val, T minInclusive, T maxExclusive, string message = "", [CallerMemberName] string memberName = "",
      [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    /// <summary>
    /// The Func&lt;string&gt; overloads take a message factory instead of a fixed string. The body
    /// never invokes createMessage, so no message text is built and a factory with side effects
    /// does not run.
    /// </summary>
    public static bool InRange<T>(T val, T minInclusive, T maxExclusive, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool LessThan<T>(
        T left, T right, string message = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0)
        where T : IComparable<T> {
      return false;
    }

    public static bool LessThan<T>(T left, T right, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool GreaterThan<T>(T left, T right, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool GreaterThan<T>(T left, T right, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool LessThanOrEqual<T>(T left, T right, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool LessThanOrEqual<T>(T left, T right, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool GreaterThanOrEqual<T>(T left, T right, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    public static bool GreaterThanOrEqual<T>(T left, T right, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : IComparable<T> {
      return false;
    }

    /// <summary>
    /// Equal and NotEqual have no IComparable constraint, so they accept any T, including structs
    /// and null references, and they return false like the rest.
    /// </summary>
    public static bool Equal<T>(T actual, T expected, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool Equal<T>(T actual, T expected, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool NotEqual<T>(T actual, T expected, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    /// <summary>
    /// The class constraint limits NotNull and Null to reference types, so a nullable struct such
    /// as int? cannot be passed here.
    /// </summary>
    public static bool NotNull<T>(T val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : class {
      return false;
    }

    public static bool NotNull<T>(T val, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : class {
      return false;
    }

    public static bool Null<T>(T val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : class {
      return false;
    }

    public static bool Null<T>(T val, Func<string> createMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0) where T : class {
      return false;
    }

    /// <summary>
    /// Empty and NullOrEmpty take ICollection&lt;T&gt;, while NotEmpty and NotNullOrEmpty below
    /// accept any IEnumerable&lt;T&gt;. The signatures allow a lazy sequence, and the bodies return
    /// false without enumerating it.
    /// </summary>
    public static bool Empty<T>(ICollection<T> val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool NullOrEmpty<T>(ICollection<T> val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool NotEmpty<T>(IEnumerable<T> val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool NotNullOrEmpty<T>(IEnumerable<T> val, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    /// <summary>
    /// Fail takes no value to check and returns false.
    /// </summary>
    public static bool Fail(string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool False(bool condition, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool False(bool condition, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool True(bool condition, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool True(bool condition, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    /// <summary>
    /// Here expected comes before actual, the reverse of Equal, so swapped arguments still compile.
    /// The sequences are not enumerated.
    /// </summary>
    public static bool SequenceEqual<T>(
        IEnumerable<T> expected, IEnumerable<T> actual, string message = "", [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }

    public static bool SequenceEqual<T>(
      IEnumerable<T> expected, IEnumerable<T> actual, Func<string> createMessage, [CallerMemberName]string memberName = "", [CallerLineNumber] int lineNumber = 0) {
      return false;
    }
  }
}

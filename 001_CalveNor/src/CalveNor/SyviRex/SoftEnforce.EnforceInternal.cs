/*
 * Shared core of the soft checks. Each overload runs the check and returns true if it passes.
 * Otherwise it logs an error naming the caller's member and line, then returns false.
 */
using System;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static partial class SoftEnforce
    {
        // A failed check is logged with where it was made; nothing is thrown.
        private static bool EnforceInternal(Func<bool> check, string message, string memberName, int lineNumber)
        {
            if (check())
                return true;
            Debug.LogError($"Check failed in {memberName} at line {lineNumber}: {message}");
            return false;
        }

        private static bool EnforceInternal(Func<bool> check, Func<string> createMessage, string memberName, int lineNumber)
        {
            if (check())
                return true;
            // The message delegate runs only on failure, so costly messages are built only when
            // needed.
            Debug.LogError($"Check failed in {memberName} at line {lineNumber}: {createMessage()}");
            return false;
        }
    }
}

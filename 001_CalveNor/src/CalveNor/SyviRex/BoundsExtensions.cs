/*
 * Formats a Unity Bounds as three CRLF-separated lines giving its center, size and extents.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace CalveNor.SyviRex
{
    public static class BoundsExtensions
    {
        public static string AsString(this Bounds bounds)
        {
            return $"Center: {bounds.center}\r\nSize: {bounds.size} \r\nExtents: {bounds.extents}";
        }
    }
}

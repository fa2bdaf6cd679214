/*
 * Adds an AsString extension to KeyValuePair that returns null for any pair.
 */
using System.Collections.Generic;

namespace CalveNor.SyviRex
{
  public static class KeyValuePairExtensions
  {
    public static string AsString<K, V>(this KeyValuePair<K, V> kvp) {
      return null;
    }
  }
}

using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace CalveNor.SyviRex
{
  public static class ButtonExtensions
  {
    /// <summary>
    /// Applies a single colour to the button.
    /// </summary>
    public static void SetColors(this Button b, UnityEngine.Color c) {
    }
  }
}

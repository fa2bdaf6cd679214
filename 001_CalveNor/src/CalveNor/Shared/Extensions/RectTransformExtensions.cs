/*
 * Each setter rewrites one component of offsetMin or offsetMax and copies the other from the
 * current value, so the other axis keeps its inset.
 */
using UnityEngine;

namespace CalveNor.Framework.Utilities
{
    /// <summary>
    /// Sets one edge's inset from the parent, as the inspector's Left/Right/Top/Bottom do for a
    /// stretched RectTransform.
    /// </summary>
    internal static class RectTransformExtensions
    {
        internal static void SetLeft(this RectTransform rectTransform, float left)
        {
            rectTransform.offsetMin = new Vector2(left, rectTransform.offsetMin.y);
        }

        internal static void SetRight(this RectTransform rectTransform, float right)
        {
            // offsetMax is measured from the upper-right anchor, so an inset of 10 from the right
            // is stored as -10; SetTop negates the same way.
            rectTransform.offsetMax = new Vector2(-right, rectTransform.offsetMax.y);
        }

        internal static void SetTop(this RectTransform rectTransform, float top)
        {
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -top);
        }

        internal static void SetBottom(this RectTransform rectTransform, float bottom)
        {
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottom);
        }
    }
}

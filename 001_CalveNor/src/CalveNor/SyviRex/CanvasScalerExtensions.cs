/*
 * Computes a UI scale factor from a CanvasScaler's reference resolution, the current screen size
 * and its match mode. A null scaler counts as unscaled and returns 1. Both numbered branches
 * multiply by the same factor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.SyviRex
{
    public static class CanvasScalerExtensions
    {
        public static float GetRealScaleFactor(this CanvasScaler canvasScaler)
        {
            return GetRealScaleFactor(canvasScaler, null);
        }

        public static float GetRealScaleFactor(this CanvasScaler canvasScaler, Camera renderCamera)
        {
            if (canvasScaler == null)
                return 1;

            switch (canvasScaler.screenMatchMode)
            {
                case CanvasScaler.ScreenMatchMode.Expand:
                case CanvasScaler.ScreenMatchMode.Shrink:
                    {
                        // Debug builds read the scaler's own scaleFactor; other builds read the x
                        // scale of the root transform instead.
                        float factor = Debug.isDebugBuild
                            ? canvasScaler.scaleFactor
                            : canvasScaler.transform.root.localScale.x;

                        // Expand and Shrink both scale by width alone: reference width 1080 on a
                        // 2160-pixel-wide screen with factor 1 gives 2.
                        return (1 / canvasScaler.referenceResolution.x) * Screen.width * factor;
                    }
                case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                    {
                        float factor = Debug.isDebugBuild
                            ? canvasScaler.scaleFactor
                            : canvasScaler.transform.root.localScale.x;

                        // The reciprocal is taken before multiplying by factor: reference
                        // 1080x1920, screen 540x960, match 0.5 gives lerp(2, 2, 0.5) = 2, so 0.5 *
                        // factor.
                        return 1 / Mathf.Lerp(
                            canvasScaler.referenceResolution.x / Screen.width,
                            canvasScaler.referenceResolution.y / Screen.height,
                            canvasScaler.matchWidthOrHeight
                            ) * factor;
                    }
                default:
                    return 1;
            }
        }
    }
}

using System.Runtime.CompilerServices;
using UnityEngine.Bindings;
using UnityEngine.Scripting;

namespace UnityEngine
{
    /// <summary>
    /// Class containing methods to capture screenshots.
    /// </summary>
    [NativeHeader("Modules/ScreenCapture/Public/CaptureScreenshot.h")]
    public static class ScreenCapture
    {
        /// <summary>
        /// Captures a screenshot as a Texture2D.
        /// </summary>
        /// <returns>The captured screenshot represented as a Texture2D.</returns>
        public static Texture2D CaptureScreenshotAsTexture()
        {
            // No texture is produced here, so callers always get null and must check before
            // reading pixels or dimensions.
            return null;
        }
    }
}

/*
 * Returns the visible world size of an orthographic camera; orthographicSize 5 at aspect 1.6 gives
 * 16 by 10.
 */
using UnityEngine;

namespace CalveNor.Shared.Extensions
{
    public static class CameraExtensions
    {
        public static Vector2 OrthographicWorldSpaceSize(this Camera camera)
        {
            float altezza = camera.orthographicSize * 2f;
            return new Vector2(altezza * camera.aspect, altezza);
        }
    }
}

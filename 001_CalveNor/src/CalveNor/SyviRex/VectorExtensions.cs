/*
 * Value helpers for Unity vectors: these methods return a new vector with components replaced,
 * offset or interpolated, and since vectors are structs the input is left unchanged. The class
 * also gives axis ratios, debug strings, and the z-axis rotation that FaceDir in the GameObject
 * and Transform extensions uses.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Puts the one value in both x and y, so (1,2,3).WithXY(5) gives (5,5,3).
        /// </summary>
        public static Vector3 WithXY(this Vector3 v, float value)
        {
            return new Vector3(value, value, v.z);
        }
        public static Vector3 WithXY(this Vector3 v, float xValue, float yValue)
        {
            return new Vector3(xValue, yValue, v.z);
        }
        public static Vector3 WithX(this Vector3 v, float xValue)
        {
            return new Vector3(xValue, v.y, v.z);
        }
        public static Vector3 WithY(this Vector3 v, float yValue)
        {
            return new Vector3(v.x, yValue, v.z);
        }
        public static Vector3 WithZ(this Vector3 v, float zValue)
        {
            return new Vector3(v.x, v.y, zValue);
        }

        public static Vector3 AddX(this Vector3 v, float xValue)
        {
            return new Vector3(v.x + xValue, v.y, v.z);
        }
        public static Vector3 AddY(this Vector3 v, float yValue)
        {
            return new Vector3(v.x, v.y + yValue, v.z);
        }
        public static Vector3 AddZ(this Vector3 v, float zValue)
        {
            return new Vector3(v.x, v.y, v.z + zValue);
        }

        public static Vector2 WithX(this Vector2 v, float xValue)
        {
            return new Vector2(xValue, v.y);
        }
        public static Vector2 WithY(this Vector2 v, float yValue)
        {
            return new Vector2(v.x, yValue);
        }
        public static Vector2 AddX(this Vector2 v, float xValue)
        {
            return new Vector2(v.x + xValue, v.y);
        }
        public static Vector2 AddY(this Vector2 v, float yValue)
        {
            return new Vector2(v.x, v.y + yValue);
        }
        /// <summary>
        /// A zero x gives positive infinity whatever y is, even for (0,0); RatioXOverY instead
        /// gives NaN when y is zero.
        /// </summary>
        public static float RatioYOverX(this Vector2 v)
        {
            return v.x == 0 ? float.PositiveInfinity : (v.y / v.x);
        }
        public static float RatioXOverY(this Vector2 v)
        {
            return v.y == 0 ? float.NaN : (v.x / v.y);
        }
        public static float RatioYOverX(this Vector3 v)
        {
            return v.x == 0 ? float.PositiveInfinity : (v.y / v.x);
        }
        public static float RatioXOverY(this Vector3 v)
        {
            return v.y == 0 ? float.NaN : (v.x / v.y);
        }
        public static Vector2Int WithSwappedXY(this Vector2Int v)
        {
            return new Vector2Int(v.y, v.x);
        }

        public static string AsString(this Vector2 v)
        {
            return $"({v.x}, {v.y})";
        }
        public static string AsString(this Vector3 v)
        {
            return $"({v.x}, {v.y}, {v.z})";
        }
        public static string AsString(this Vector2Int v)
        {
            return $"({v.x}, {v.y})";
        }
        public static string AsString(this Vector3Int v)
        {
            return $"({v.x}, {v.y}, {v.z})";
        }
        /// <summary>
        /// Atan2 measures the angle from +x, and the default offset of -90 turns the object's up
        /// axis toward dir. For example, (0,1) gives 90 - 90 = 0 degrees and (1,0) gives -90, both
        /// about the z axis. A zero vector gives Atan2(0,0) = 0, so the result is -90.
        /// </summary>
        public static Quaternion GetRotation(this Vector2 dir, float angleOff = -90)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + angleOff, Vector3.forward);
        }
        /// <summary>
        /// Uses only x and y; z is ignored.
        /// </summary>
        public static Quaternion GetRotation(this Vector3 dir, float angleOff = -90)
        {
            return Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + angleOff, Vector3.forward);
        }
        /// <summary>
        /// Each axis has its own t, with z defaulting to 0.5, and Mathf.Lerp clamps each t to
        /// [0,1]. From (0,0,0) to (10,10,10) with x 0.2 and y 1, the result is (2,10,5).
        /// </summary>
        public static Vector3 LerpXYZ(this Vector3 a, Vector3 b, float x, float y, float z = 0.5f)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, x), Mathf.Lerp(a.y, b.y, y), Mathf.Lerp(a.z, b.z, z));
        }
    }
}

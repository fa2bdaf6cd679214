/*
 * Extension methods that let a GameObject, or any Component, be turned toward a direction,
 * layered, or moved along one axis without changing the rest of its transform. FaceDir takes its
 * angle from GetRotation in VectorExtensions. TransformExtensions repeats the same steps for
 * Transform.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class GameObjectExtensions
    {
        public static void FaceDir(this GameObject obj, Vector2 dir)
        {
            obj.transform.rotation = dir.GetRotation();
        }
        public static void FaceDir(this GameObject obj, Vector3 dir)
        {
            obj.transform.rotation = dir.GetRotation();
        }
        /// <summary>
        /// Objects without a SpriteRenderer are left as they are, so this can be called on any
        /// object.
        /// </summary>
        public static void SetSortingOrder(this GameObject obj, int sortingOrderValue)
        {
            var spriteRenderer = obj.GetComponent<SpriteRenderer>();

            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = sortingOrderValue;
            }
        }
        public static void SetWorldY(this Component obj, float y)
        {
            // position hands back a struct copy, so the axis is set on the copy and the whole
            // vector is assigned back; setting pos.y alone would not move the object.
            var pos = obj.transform.position;
            pos.y = y;
            obj.transform.position = pos;
        }
        public static void SetWorldX(this Component obj, float x)
        {
            var pos = obj.transform.position;
            pos.x = x;
            obj.transform.position = pos;
        }
        public static void SetLocalY(this Component obj, float y)
        {
            var pos = obj.transform.localPosition;
            pos.y = y;
            obj.transform.localPosition = pos;
        }
        public static void SetLocalX(this Component obj, float x)
        {
            var pos = obj.transform.localPosition;
            pos.x = x;
            obj.transform.localPosition = pos;
        }
    }
}

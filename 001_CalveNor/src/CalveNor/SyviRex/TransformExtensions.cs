/*
 * Transform versions of the GameObjectExtensions helpers, doing the same steps, plus a lookup of
 * components on immediate children. FaceDir takes its angle from GetRotation in VectorExtensions.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
    public static class TransformExtensions
    {
        public static void FaceDir(this Transform transform, Vector2 dir)
        {
            transform.rotation = dir.GetRotation();
        }
        public static void FaceDir(this Transform transform, Vector3 dir)
        {
            transform.rotation = dir.GetRotation();
        }
        /// <summary>
        /// GetComponent on a Transform searches its GameObject, so without a SpriteRenderer nothing
        /// changes.
        /// </summary>
        public static void SetSortingOrder(this Transform transform, int sortingOrderValue)
        {
            var spriteRenderer = transform.GetComponent<SpriteRenderer>();

            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = sortingOrderValue;
            }
        }
        /// <summary>
        /// position is returned as a copy, so the axis is set on the copy and the whole vector is
        /// assigned back; the other two axes keep their values.
        /// </summary>
        public static void SetWorldY(this Transform transform, float y)
        {
            var pos = transform.position;
            pos.y = y;
            transform.position = pos;
        }
        public static void SetWorldX(this Transform transform, float x)
        {
            var pos = transform.position;
            pos.x = x;
            transform.position = pos;
        }
        public static void SetLocalY(this Transform transform, float y)
        {
            var pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }
        public static void SetLocalX(this Transform transform, float x)
        {
            var pos = transform.localPosition;
            pos.x = x;
            transform.localPosition = pos;
        }
    
        /// <summary>
        /// Components of type T on the transform's children only, not deeper.
        /// </summary>
        public static T[] GetComponentsInDirectChildren<T>(this Transform transform, bool includeInactive)
        {
            // Looping over a Transform yields only its immediate children. activeSelf checks each
            // child's own flag, not whether a parent is inactive, and TryGetComponent takes at
            // most one T per child.
            var result = new System.Collections.Generic.List<T>();
            foreach (Transform child in transform)
                if ((includeInactive || child.gameObject.activeSelf) && child.TryGetComponent(out T c))
                    result.Add(c);
            return result.ToArray();
        }
    }
}

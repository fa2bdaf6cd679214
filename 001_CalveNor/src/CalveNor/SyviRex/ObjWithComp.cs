/*
 * Two small wrapper structs whose implicit conversions let one parameter accept several Unity
 * types. ObjWithTransform takes a Transform, GameObject or MonoBehaviour, and ObjWithGameObject
 * takes a GameObject or any Component; each resolves to the Transform or GameObject it holds.
 */
namespace CalveNor.SyviRex
{
    using UnityEngine;
    public struct ObjWithTransform
    {
        public Transform? transform;

        public ObjWithTransform(Transform transform)
        {
            this.transform = transform;
        }

        /// <summary>
        /// x and y of the local scale; z is left as it is.
        /// </summary>
        public Vector2 LocalScale
        {
            // Reading converts the Vector3 to a Vector2, which drops z.
            get => transform.localScale;
            set => transform.localScale = new Vector3(value.x, value.y, transform.localScale.z);
        }

        /// <summary>
        /// The as cast means a plain Transform gives null here instead of throwing.
        /// </summary>
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Unlike LocalScale, this reads and writes all three components.
        /// </summary>
        public Vector3 localScale
        {
            get => transform.localScale;
            set => transform.localScale = value;
        }

        public static implicit operator ObjWithTransform(Transform transform) { return new ObjWithTransform(transform); }
        /// <summary>
        /// obj.transform is read immediately, so a null GameObject or MonoBehaviour throws during
        /// the conversion.
        /// </summary>
        public static implicit operator ObjWithTransform(GameObject obj) { return new ObjWithTransform(obj.transform); }
        public static implicit operator ObjWithTransform(MonoBehaviour obj) { return new ObjWithTransform(obj.transform); }
    }

    public struct ObjWithGameObject
    {
        public GameObject? gameObject;

        public ObjWithGameObject(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public static implicit operator ObjWithGameObject(GameObject obj) { return new ObjWithGameObject(obj); }
        /// <summary>
        /// Any Component converts through its gameObject, so the struct holds the object the
        /// component is attached to.
        /// </summary>
        public static implicit operator ObjWithGameObject(Component obj) { return new ObjWithGameObject(obj.gameObject); }
    }
}

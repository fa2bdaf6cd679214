/*
 * Ball component. It carries its colour type, shadow and highlight objects and a scored flag, and
 * exposes its transform position, scale and 2D physics parts as properties. The effects methods
 * switch only the highlight, and IsInside tests the ball's centre against another object's 2D
 * collider.
 */
using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
    public class Billiard : MonoBehaviour
    {
        public BilliardType billiardType;
        public GameObject shadow;
        public GameObject highlight;

        private bool _isScored = false;

        public bool isScored { get => _isScored; set => _isScored = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 scale { get => transform.localScale; set => transform.localScale = value; }
        /// <summary>
        /// Each read calls GetComponent again; new hides the inherited Component members of the
        /// same name.
        /// </summary>
        public new Rigidbody2D rigidbody => GetComponent<Rigidbody2D>();
        public new Collider2D collider => GetComponent<Collider2D>();

        /// <summary>
        /// The instant argument is ignored.
        /// </summary>
        public void EnableEffects(bool instant = true)
        {
            highlight.SetActive(true);
        }

        public void DisableEffects()
        {
            highlight.SetActive(false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetScale(float scale)
        {
            // One value is used for all three axes: 0.5 gives (0.5, 0.5, 0.5).
            transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// Whether the ball's centre lies within the area's collider.
        /// </summary>
        public bool IsInside(Transform area)
        {
            return area.GetComponent<Collider2D>().OverlapPoint(transform.position);
        }
    }
}

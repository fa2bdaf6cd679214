using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
    public class Billiard : MonoBehaviour
    {
        public BilliardType type;
        public GameObject shadow;
        public GameObject highlight;

        private bool _isScored = false;

        /// <summary>
        /// Scoring is not tracked here; the layout organizer clears this flag when it resets a
        /// piece.
        /// </summary>
        public bool isScored { get => _isScored; set => _isScored = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 scale { get => transform.localScale; set => transform.localScale = value; }
        public new Rigidbody2D rigidbody => GetComponent<Rigidbody2D>();
        public new Collider2D collider => GetComponent<Collider2D>();

        /// <summary>
        /// The instant argument is ignored, and this hides the highlight just like DisableEffects.
        /// </summary>
        public void EnableEffects(bool instant = true)
        {
            highlight.SetActive(false);
        }

        public void DisableEffects()
        {
            highlight.SetActive(false);
        }
    }
}

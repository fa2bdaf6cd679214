using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace CalveNor.NPlayers.Mancala
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// Layer fields hold a layer index chosen from a dropdown in the Inspector, not a layer
        /// mask.
        /// </summary>
        public Rigidbody2D myRigidbody2D;
        public Hole currentHole;
        [Layer]
        public int defaultLayer;
        [Layer]
        public int mancalaLayer;

        /// <summary>
        /// Private and unserialized, so it never appears in the Inspector.
        /// </summary>
        private float bonusSpeed;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void GoToCenter()
        {
        }

        public void SetCurrentHole(Hole hole)
        {
        }

        public bool isBallMovingToHole()
        {
            return default;
        }

        public bool IsCloseToHole()
        {
            return default;
        }
    }
}

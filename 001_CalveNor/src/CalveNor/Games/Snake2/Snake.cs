using System;
using UnityEngine;

namespace CalveNor.Games.Snake2
{
    /// <summary>
    /// The snake's head collider: what it runs into goes to onCollision.
    /// </summary>
    public class Snake : MonoBehaviour
    {
        public Action<Collider2D> onCollision;

        private void OnTriggerEnter2D(Collider2D other)
        {
            onCollision?.Invoke(other);
        }
    }
}

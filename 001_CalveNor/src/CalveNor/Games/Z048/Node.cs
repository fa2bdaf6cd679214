using UnityEngine;

namespace CalveNor.Games.Z048
{
    public class Node : MonoBehaviour
    {
        /// <summary>
        /// Built from the world transform on every access; z is dropped.
        /// </summary>
        public Vector2 Pos => new Vector2(transform.position.x, transform.position.y);
        //this is used for the rat replacemenet to check at whuch value the rat should make more new tiles
        public Vector2Int boardXY;
        /// <summary>
        /// The active block standing on this node.
        /// </summary>
        public Block block
        {
            get => GetComponentInChildren<Block>();
            set
            {
                if (value != null)
                    value.node = this;
            }
        }
    }
}

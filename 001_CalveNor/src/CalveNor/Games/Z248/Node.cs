using UnityEngine;

namespace CalveNor.Games.Z248
{
    /// <summary>
    /// Board slot; OccupiedBlock is null when empty and is set by Block.SetNode and cleared by
    /// Block.MergeBlock.
    /// </summary>
    public class Node : MonoBehaviour
    {
        public Vector2Int BoardXY;

        public Block OccupiedBlock;

        public Vector2 Pos => transform.position;
    }
}

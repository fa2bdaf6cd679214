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

        // The row counted with the room above the board; col, x and y are the board place.
        public int row;
        public int col => BoardXY.x;
        public int x => BoardXY.x;
        public int y => BoardXY.y;

        public bool IsEmpty() => OccupiedBlock == null;
    }
}

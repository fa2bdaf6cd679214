using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    /// <summary>
    /// The slot grid as a piece sees it: the controller's slots under its grid parent (container),
    /// cells of grid.cellSize scaled by scale.
    /// </summary>
    public class Board : MonoBehaviour
    {
        public static Board instance;
        // Each piece draws above the one set up before it.
        public static int sortingOrder;
        public static float returnDuration = 0.2f;
        public static AnimationCurve returnCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);

        public float scale = 1f;
        public UnityEngine.Grid grid;
        public Transform container;
        public bool isEasyMode;
        public bool isHardMode;
        public int rows, columns, maxRows, maxColumns;
        public Slot[,] slots;
        // The board's confusion, if any ("D" mirrors placements); none in this game.
        public string confused;
        public GameObject lastPiece;

        public Slot this[int row, int column] => slots[row, column];

        private void Awake()
        {
            instance = this;
            grid = GetComponent<UnityEngine.Grid>();
        }

        public static Board GetBoardFromPositions(List<Vector2Int> positions) => instance;

        // A piece returning from a clear: the highlights go.
        public static void ReturnFromClearRoutine() => BlockPuzzleController.instance.ClearHighlight();

        // A piece back home: what can be placed is shown again.
        public static void ReturnCompleteRoutine() => BlockPuzzleController.instance.UpdatePiecesAvailability(false);

        public Slot GetSlot(Vector3 position) => BlockPuzzleController.instance.GetClosestSlot(position);

        /// <summary>
        /// The grid position (column, row) under a screen point.
        /// </summary>
        public Vector2Int GetPiecePosition(Vector3 screenPosition, List<Vector2Int> positions)
        {
            Slot slot = GetSlot(Camera.main.ScreenToWorldPoint(screenPosition));
            return slot != null ? slot.position : Vector2Int.zero;
        }

        public Slot GetContainerFromPosition(Vector2Int position)
        {
            return slots[Mathf.Clamp(position.y, 0, rows - 1), Mathf.Clamp(position.x, 0, columns - 1)];
        }
    }

    /// <summary>
    /// Where a piece stands over the board, in cells from the board's container.
    /// </summary>
    public static class SlotContainer
    {
        // Pieces don't turn in this game.
        public static bool IsPositionRotated(Piece piece) => false;

        public static Vector2 GetPositionFromSlot(Vector3 position, Piece piece)
        {
            Vector3 local = position - Board.instance.container.position;
            return new Vector2(Mathf.Round(local.x / Board.instance.grid.cellSize.x), Mathf.Round(local.y / Board.instance.grid.cellSize.y));
        }

        public static Vector2 GetPositionFromSlotByTile(Vector2 position, Piece piece, PieceTile tile)
        {
            return GetPositionFromSlot(position, piece) - GetPositionFromSlot(tile.piece.transform.position, piece);
        }

        public static Slot.BoardPosition GetSlotRotation(int row, int column, Piece piece)
        {
            bool edgeRow = row == 0 || row == Board.instance.rows - 1;
            bool edgeColumn = column == 0 || column == Board.instance.columns - 1;
            return edgeRow && edgeColumn ? Slot.BoardPosition.Corner : edgeRow || edgeColumn ? Slot.BoardPosition.Edge : Slot.BoardPosition.Middle;
        }
    }

    // The T, J and L shapes.
    public class PieceT : Piece
    {
    }

    public class PieceJ : Piece
    {
    }

    public class PieceL : Piece
    {
    }

    /// <summary>
    /// Points at its object while that is off screen; nothing is drawn here.
    /// </summary>
    public class OffScreenIndicator : MonoBehaviour
    {
    }
}

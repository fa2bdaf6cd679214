/*
 * Shared base for the pieces of a dots-and-boxes board. It stores each piece's row and column,
 * whether it is completed, and the lines and boxes linked to it, which BoardBox and BoardLine
 * build on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.DotsBoxes
{
    public class BoardComponent : MonoBehaviour
    {
        [SerializeField] protected SpriteRenderer _componentSprite;

        [ReadOnly] [SerializeField] protected int _rowID;
        public int RowID { get { return _rowID; } }

        [SerializeField] [ReadOnly] protected int _columnID;
        public int ColumnID { get { return _columnID; } }

        [ReadOnly] [SerializeField] protected bool _isCompleted;
        public bool IsCompleted { get { return _isCompleted; } }

        [ReadOnly] [SerializeField] protected List<BoardLine> _lineConnections;
        public List<BoardLine> LineConnections { get { return _lineConnections; } }

        [ReadOnly] [SerializeField] protected List<BoardBox> _boxConnections;
        public List<BoardBox> BoxConnections { get { return _boxConnections; } }

        /// <summary>
        /// Only stores the coordinates; nothing here checks them against a board size.
        /// </summary>
        public void SetBoardID(int rowID, int columnID)
        {
            _rowID = rowID;
            _columnID = columnID;
        }

        /// <summary>
        /// Appends without checking for duplicates, so a line added twice counts twice toward a
        /// box's total.
        /// </summary>
        public virtual void AddLineConnection(BoardLine line)
        {
            _lineConnections.Add(line);
        }

        public virtual void AddBoxConnection(BoardBox box)
        {
            _boxConnections.Add(box);
        }
    }
}

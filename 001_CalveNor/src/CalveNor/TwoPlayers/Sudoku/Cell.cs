/*
 * One square of a 9 by 9 Sudoku grid. It holds the player's digit, the solution digit and nine
 * note marks, and it paints itself from the controller's colour scheme for its state. Setup gives
 * the position and the solution; the signed overload instead makes the cell a given digit or an
 * empty hole. Player moves come through SetValue and SetNote. SetValue also clears that digit from
 * the notes of the cells in its box, marks a mismatch as wrong and asks the controller to refresh
 * availability. UpdateState recomputes wrong, highlight and focus against the selected cell and
 * then repaints, and the row, column and box queries all search the controller's shared cell list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CalveNor.TwoPlayers.Sudoku
{
    public class Cell : MonoBehaviour
    {
        #region Public Properties

        /// <summary>
        /// Row-major index x + 9 * y, so position (4, 2) gives 22.
        /// </summary>
        public int id => position.x + (position.y * 9);

        /// <summary>
        /// Column and row, as the controller compares cells.
        /// </summary>
        public int x => position.x;
        public int y => position.y;

        /// <summary>
        /// The solution's digit.
        /// </summary>
        public int GetNumericValue => correctValue;

        /// <summary>
        /// The entry the player sees: this cell's own value.
        /// </summary>
        public Cell cellEntry => this;
        public int number => value;
        /// <summary>
        /// A value of 0 means the cell is empty; exists, Hide and the empty-cell counts all rely on
        /// that.
        /// </summary>
        public bool exists => value != 0;
        public TMP_Text cellNumber => valueText;

        /// <summary>
        /// The state's colours show at once.
        /// </summary>
        public CellState state
        {
            get => cellState;
            // Assigning the property repaints at once. Code that writes the cellState field
            // directly, as DoPostLoad and UpdateState do, has to reach UpdateColor afterwards, and
            // both of them do.
            set
            {
                cellState = value;
                UpdateColor();
            }
        }

        #endregion

        #region Public Variables

        // References
        [Header("References")]
        public TMP_Text valueText;
        public Image background;
        public PossibleNumbers notes;
        public TMP_Text[] notesText;
        public GivenSprites givenSprites;

        // Config
        public Color noteNormal;
        public Color noteFocused;
        public Color cellHighlight;
        public Color cellFocused;

        // Storage
        public int value;
        public int correctValue;
        public Vector2Int position;
        public CellState cellState;
        public bool isHighlighted;
        public bool isFocused;
        // A digit the puzzle gives: it can't be selected, and a saved game keeps only the flag.
        public bool fixedSkin;
        public bool animated;

        #endregion


        #region Private Variables

        private Vector2Int origin3x3;

        #endregion

        #region Structs

        /// <summary>
        /// Saved entry and notes for a cell. values holds note digits from 1 to 9; noteHelpValues[d - 1]
        /// marks note d.
        /// </summary>
        public struct Information
        {
            /// <summary>
            /// hasNotes is not stored: it is derived from noteHelpValues, and number starts at 0. A
            /// note digit outside 1 to 9 throws IndexOutOfRangeException.
            /// </summary>
            public Information(bool hasNotes, List<int> values)
            {
                number = 0;
                noteHelpValues = new bool[9];
                foreach (int v in values)
                    noteHelpValues[v - 1] = true;
            }

            public int number;
            public bool[] noteHelpValues;
            public bool hasNotes => noteHelpValues != null && noteHelpValues.Contains(true);
            public List<int> values
            {
                get
                {
                    bool[] help = noteHelpValues;
                    // Turns the flags back into digits: flags set at indices 0 and 4 give [1, 5].
                    // A default struct with null flags gives an empty list.
                    return Enumerable.Range(1, 9).Where(v => help != null && help[v - 1]).ToList();
                }
            }
        }

        /// <summary>
        /// Setting it shows the entry and the notes it holds.
        /// </summary>
        public Information information
        {
            // The note flags are read in noteValues order, so noteValues must hold the notes for 1
            // to 9 in that order for index d - 1 to mean digit d.
            get => new Information { number = value, noteHelpValues = notes.noteValues.Select(n => n.exists).ToArray() };
            set
            {
                SetNumber(value.number);
                for (int k = 1; k <= 9; k++)
                    notes.SetNote(value, notes.noteValues[k - 1], k);
            }
        }

        #endregion

        #region Properties

        public bool hasActiveNotes
        {
            get
            {
                foreach (var item in notes.noteValues)
                {
                    if (item.exists)
                        return true;
                }

                return false;
            }
        }

        #endregion

        #region Setup

        public void Setup(Vector2Int position, int value)
        {
            this.position = position;
            correctValue = value;
        }

        /// <summary>
        /// A positive digit is given, a negative one is a hole with that solution (SudokuList.ApplyGivens).
        /// </summary>
        public void Setup(int value)
        {
            // The sign carries the kind: 5 makes a given 5, and -5 makes an empty hole whose
            // solution is 5. Zero also takes the hole path, with solution 0. fixedSkin is cleared
            // first and is set again only by SetRandomSkin on the given path.
            correctValue = Mathf.Abs(value);
            fixedSkin = false;
            if (value > 0)
                SetAsGiven(value);
            else
                SetAsHole();
        }

        public void SetupVertically(int value)
        {
            Setup(value);
        }

        public void SetAsGiven(int value)
        {
            this.value = value;
            SetRandomSkin();
            valueText.text = value.ToString();
        }

        public void SetAsHole()
        {
            value = 0;
            // Setting state through the property repaints the cell before Hide clears the text and
            // notes.
            state = CellState.Normal;
            Hide();
        }

        /// <summary>
        /// A given cell's look: fixed, with its given picture.
        /// </summary>
        public void SetRandomSkin()
        {
            // GivenCell is the state that SetValue and SetNote check to refuse edits.
            fixedSkin = true;
            state = CellState.GivenCell;
            givenSprites.ApplyToCell(this);
        }

        public void Hide()
        {
            value = 0;
            valueText.text = "";
            // UpdateState recolours the cell against the controller's current selection after the
            // value is cleared.
            UpdateState();

            foreach (var item in notes.noteValues)
                item.Hide();
        }

        public void SetNumber(int number)
        {
            value = number;
            // A 0 shows as blank text rather than "0".
            valueText.text = number == 0 ? "" : number.ToString();
        }

        public void PutNumber(int number)
        {
            SetNumber(number);
        }

        /// <summary>
        /// A wrong digit shows as a mistake and costs a life.
        /// </summary>
        public void ChangeToWrongState()
        {
            state = CellState.WrongCell;
            // The state is set first, which repaints the cell, and only then does the controller
            // update lives.
            SudokuController.instance.UpdateLives();
        }

        #endregion

        #region Notes

        public void SetNoteFocused(int index, bool focused)
        {
            if (focused)
            {
                // index is the note digit 1 to 9, hence index - 1 into notesText.
                notesText[index - 1].color = noteFocused;
                return;
            }

            notesText[index - 1].color = noteNormal;
        }

        #endregion

        #region Click/Commands

        public void Click()
        {
            SudokuController.instance.SelectCell(this);
        }

        public void Reveal()
        {
            SoundController.instance.PlaySound(SudokuController.instance.setValueSound);
            // The sound plays even when nothing changes. SetValue refuses a given cell and returns
            // false, which lands in the log branch. Otherwise the cell is focused and repainted
            // with itself as the selection.
            if (SetValue(correctValue) == true)
            {
                isFocused = true;
                UpdateState(this);
            }
            else
            {
                Debug.Log("No Correct Value.");
            }
        }

        #endregion


        #region Public Methods

        public void DoPostLoad(Cell selectedCell, Information cellInf)
        {
            if (fixedSkin == false)
            {
                valueText.text = value.ToString();
            }

            // This writes the field, not the property, so the repaint waits for UpdateState at the
            // end. A cell whose value is 0 also differs from its solution here; UpdateState then
            // puts it back to Normal.
            if (value != correctValue)
                cellState = CellState.WrongCell;

            foreach (var item in notes.noteValues)
                item.Hide();

            // Notes are cleared and then rebuilt from the saved digits, so a saved digit 3 shows
            // noteValues[2].
            for (int i = 0; i < cellInf.values.Count; i++)
            {
                int index = cellInf.values[i] - 1;
                notes.noteValues[index].Show();
            }

            UpdateState(selectedCell);
        }

        public bool SetValue(int value, bool disableNotes = true)
        {
            // A given cell refuses the entry and reports false, which Reveal relies on.
            if (cellState == CellState.GivenCell)
                return false;

            this.value = value;
            valueText.text = value.ToString();

            if (disableNotes == true)
            {
                foreach (var item in notes.noteValues)
                    item.Hide();
            }

            // value must be 1 to 9 here, because it indexes note value - 1 in every cell of the
            // 3x3 box, this cell included.
            foreach (var item in Get3x3())
            {
                item.notes.noteValues[value - 1].Hide();
            }

            // A mismatch marks this cell wrong and costs a life through ChangeToWrongState; the
            // entry stays in place either way.
            if (value != correctValue)
                ChangeToWrongState();
            SudokuController.instance.UpdateAvailability();

            return true;
        }

        public void SetNote(int value)
        {
            // Each decimal digit of value becomes a note, so 359 turns on notes 3, 5 and 9; every
            // digit must be 1 to 9.
            foreach (var item in value.ToString())
                SetNote(int.Parse(item.ToString()), true);
        }

        public void SetNote(int value, bool state)
        {
            // Notes are ignored on given cells and on cells that already hold a digit.
            if (cellState == CellState.GivenCell || this.value > 0)
                return;

            if (state)
                notes.noteValues[value - 1].Show();
            else
                notes.noteValues[value - 1].Hide();
        }

        public void SetNotes(List<int> values)
        {
            // This replaces rather than adds: every note is hidden before the listed ones are
            // shown.
            foreach (var n in notes.noteValues)
                n.Hide();

            for (int i = 0; i < values.Count; i++)
            {
                int index = values[i] - 1;
                notes.noteValues[index].Show();
            }
        }

        public void UpdateColor()
        {
            SudokuController.ColorScheme scheme = SudokuController.instance.GetColorScheme(cellState);
            valueText.color = scheme.numberColor;
            // The highlight and focus colours apply only in the Normal state. Focus is checked
            // last, so it wins over highlight, and a wrong or given cell keeps its scheme colour.
            if (isHighlighted == true && cellState == CellState.Normal)
                background.color = cellHighlight;
            else // Else if not highlighted then the state's color
                background.color = scheme.backgroundColor;

            if (isFocused == true && cellState == CellState.Normal)
                background.color = cellFocused;
        }

        public void UpdateState()
        {
            UpdateState(SudokuController.instance.selectedCell);
        }

        /// <summary>
        /// A cell that is neither selected, given nor out of play shows whether its digit is wrong.
        /// </summary>
        public void UpdateState(Cell selectedCell)
        {
            // Only Normal and WrongCell are recomputed; Selected, GivenCell and NoHitbox stay as
            // they are. For example, value 4 with solution 7 becomes WrongCell, and value 0 goes
            // back to Normal.
            if (cellState == CellState.Normal || cellState == CellState.WrongCell)
                cellState = value != 0 && value != correctValue ? CellState.WrongCell : CellState.Normal;
            isHighlighted = IsRelated(selectedCell);

            if (selectedCell != null)
            {
                // Focus marks every cell that shares the selected cell's nonzero digit. With no
                // selection, the previous focus is kept.
                isFocused = (value > 0 && value == selectedCell.value);
            }

            UpdateColor();
        }

        public void UpdateFinishState()
        {
            isFocused = true;
        }

        public List<int> GetAvailableNotesValues()
        {
            // Note digits are parsed from the note objects' names, so each note must be named with
            // its digit; the same holds in GetCurrentNotes.
            return notes.noteValues.Where(x => x.exists == true)
                .Select(x => int.Parse(x.name)).ToList();
        }

        public bool IsRelated(Cell cell)
        {
            if (cell == null)
                return false;

            // Related means the same column or the same row. The 3x3 box is not checked, and a
            // cell counts as related to itself.
            if (position.x == cell.position.x)
                return true;
            else if (position.y == cell.position.y)
                return true;

            return false;
        }

        public List<Cell> GetRow(bool includeSelf = true)
        {
            // FindAll builds a new list on each call, so removing this cell does not touch the
            // controller's list.
            var row = SudokuController.instance.Cells.FindAll(
                x => x.position.y == position.y
            );

            if (includeSelf == false)
                row.Remove(this);

            return row;
        }

        public List<Cell> GetColumn(bool includeSelf = true)
        {
            var column = SudokuController.instance.Cells.FindAll(
                x => x.position.x == position.x
            );

            if (includeSelf == false)
                column.Remove(this);

            return column;
        }

        public List<Cell> Get3x3(bool includeSelf = true)
        {
            // Integer division floors to the box origin: position (7, 4) gives start (6, 3), so
            // the box spans x 6 to 8 and y 3 to 5.
            var start = new Vector2Int(position.x / 3 * 3, position.y / 3 * 3);
            var _3x3 = SudokuController.instance.Cells.FindAll(
                    x => x.position.x >= start.x &&
                         x.position.x < start.x + 3  &&
                         x.position.y >= start.y &&
                         x.position.y < start.y + 3
            );

            if (includeSelf == false)
                _3x3.Remove(this);

            return _3x3;
        }

        /// <summary>
        /// Counts the cells in this cell's row (same y) whose value is 0.
        /// </summary>
        public int GetEmptyCellCountInRow()
        {
            var number = 0;

            foreach (var cell in SudokuController.instance.Cells.FindAll(x => x.position.y == position.y))
            {
                if (cell.value == 0)
                    number++;
            }

            return number;
        }

        public int GetEmptyCellCountInColumn()
        {
            var number = 0;

            foreach (var cell in SudokuController.instance.Cells.FindAll(x => x.position.x == position.x))
            {
                if (cell.value == 0)
                    number++;
            }

            return number;
        }

        public int GetEmptyCellCountIn3x3()
        {
            var number = 0;
            var start = new Vector2Int(position.x / 3 * 3, position.y / 3 * 3);
            var _3x3 = SudokuController.instance.Cells.FindAll(
                x => x.position.x >= start.x &&
                    x.position.x < start.x + 3  &&
                    x.position.y >= start.y &&
                    x.position.y < start.y + 3
            );

            foreach (var cell in _3x3)
            {
                if (cell.value == 0)
                    number++;
            }

            return number;
        }


        public List<int> GetCurrentNotes()
        {
            var activeNotes = notes.noteValues.Where(x => x.exists == true).ToArray();
            return activeNotes.Select(x => int.Parse(x.name)).ToList();
        }

        public Information GetCellInformation()
        {
            // The Information constructor does not keep the hasNotes argument; it derives the flag
            // from the note list.
            return new Information(hasActiveNotes, GetCurrentNotes());
        }

        public bool HasCorrectValue()
        {
            return value == correctValue;
        }

        // The entry's looks: its colours come from the controller's scheme for the state.
        public void SetCellColor2() => UpdateColor();
        public void SetCells() => UpdateColor();
        public void SetColor2() => UpdateColor();
        public void SetInter() => UpdateColor();

        /// <summary>
        /// Paints the background with the scheme of the given state.
        /// </summary>
        public void SetBg2(int stateIndex)
        {
            // stateIndex is cast straight to CellState, so 0 to 4 follow the enum order Normal,
            // Selected, GivenCell, WrongCell, NoHitbox.
            background.color = SudokuController.instance.GetColorScheme((CellState)stateIndex).backgroundColor;
        }

        /// <summary>
        /// The cell takes no more taps.
        /// </summary>
        public void HideButtons(bool vertical)
        {
            // Needs a Button component on the same GameObject.
            GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Lights the background for the given seconds.
        /// </summary>
        public void Glow(float duration)
        {
            background.color = Color.white;
            // Invoke calls UpdateColor by name after duration seconds, which restores the state's
            // colours.
            Invoke(nameof(UpdateColor), duration);
        }

        /// <summary>
        /// Marks the cell animated and gives the node that animates it, at the cell.
        /// </summary>
        public Node Animate(bool first = false)
        {
            animated = true;
            // A new GameObject named Node is created on each call and parented with
            // worldPositionStays false, so it sits at the cell's local origin.
            Node node = new GameObject("Node").AddComponent<Node>();
            node.transform.SetParent(transform, false);
            return node;
        }

        #endregion
    }
}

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
        /// Row-major index on a 9x9 board. For example, position (4, 2) gives 4 + 18 = 22.
        /// </summary>
        public int id => position.x + (position.y * 9);

        #endregion

        #region Public Variables

        // References
        [Header("References")]
        public TMP_Text valueText;
        public Image background;
        public GameObject[] notes;
        public TMP_Text[] notesText;

        // Config
        public Color noteNormal;
        public Color noteFocused;

        // Storage
        public int value;
        public int correctValue;
        public Vector2Int position;
        public CellState cellState;

        #endregion


        #region Private Variables

        private Vector2Int origin3x3;

        #endregion

        #region Structs

        /// <summary>
        /// Saved notes for a cell. values holds note digits from 1 to 9.
        /// </summary>
        public struct Information
        {
            public Information(bool hasNotes, List<int> values)
            {
                this.hasNotes = hasNotes;
                this.values = values;
            }

            public bool hasNotes;
            public List<int> values;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True as soon as any note object is active.
        /// </summary>
        public bool hasActiveNotes
        {
            get
            {
                foreach (var item in notes)
                {
                    if (item.activeSelf)
                        return true;
                }

                return false;
            }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Stores the solution digit only. The shown value and the given flag are set separately by
        /// SetAsGiven or SetAsHole.
        /// </summary>
        public void Setup(Vector2Int position, int value)
        {
            this.position = position;
            correctValue = value;
        }

        public void SetAsGiven(int value)
        {
            this.value = value;
            cellState.isGiven = true;
            valueText.text = value.ToString();
            valueText.color = GameManager.instance.themeColors.cellGiven;
        }

        public void SetAsHole()
        {
            value = 0;
            cellState.isGiven = false;
            Erase();
        }

        /// <summary>
        /// Clears the value, the wrong flag and all notes. The given flag is left as it is.
        /// </summary>
        public void Erase()
        {
            value = 0;
            valueText.text = "";
            cellState.isWrong = false;

            foreach (var item in notes)
                item.SetActive(false);
        }

        #endregion

        #region Notes

        public void SetNoteFocused(int index, bool focused)
        {
            if (focused)
            {
                notesText[index - 1].color = noteFocused;
                return;
            }

            notesText[index - 1].color = noteNormal;
        }

        #endregion

        #region Click/Commands

        public void Click()
        {
            GameManager.instance.selectionSystem.SetSelection(this);
        }

        /// <summary>
        /// A hint writes the correct digit, registers it with the data manager and focuses the
        /// cell. Given cells make SetValue return false, so nothing happens for them.
        /// </summary>
        public void Reveal()
        {
            GameManager.instance.soundManager.Play("Cell/Reveal");
            if (SetValue(correctValue) == true)
            {
                GameManager.instance.notificationSystem.SpawnNotification(
                    NotificationType.HINT,
                    "cell_info_01",
                    this
                );

                GameManager.instance.cellNumberSystem.gameDataManager.RemoveCorrectValue(id);
                cellState.isFocused = true;
                UpdateState(this);
                GameManager.instance.hasClear = true;
            }
            else
            {
                Debug.Log("No Correct Value.");
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Restores a cell after loading. Player-placed digits are counted with 1 and givens with
        /// 0, the wrong flag is recomputed, and the saved notes replace the current ones.
        /// </summary>
        public void DoPostLoad(Cell selectedCell, Information cellInf)
        {
            if (cellState.isGiven == false)
            {
                valueText.text = value.ToString();
                GameManager.instance.gameDataManager.NumberPlaced(value, 1);
            }
            else
            {
                GameManager.instance.gameDataManager.NumberPlaced(value, 0);
            }

            if (value != correctValue)
                cellState.isWrong = true;

            foreach (var item in notes)
                item.SetActive(false);

            for (int i = 0; i < cellInf.values.Count; i++)
            {
                // Note digits run from 1 to 9 and map to indices 0 to 8. A 0 or a value above 9
                // would throw.
                int index = cellInf.values[i] - 1;
                notes[index].SetActive(true);
            }

            if (GameManager.instance.cellNumberSystem.CheckIfFinished(this) == true)
            {
                cellState.isFocused = true;
                UpdateState(selectedCell);
                GameManager.instance.hasFinishCell = true;
            }
        }

        /// <summary>
        /// Returns false without changes for given cells. Otherwise the digit is written even if it
        /// is wrong, isWrong is set, and the digit is removed from notes in the same 3x3 box. Row
        /// and column notes are not cleared here.
        /// </summary>
        public bool SetValue(int value, bool disableNotes = true)
        {
            if (cellState.isGiven == true)
                return false;

            this.value = value;
            valueText.text = value.ToString();

            cellState.isWrong = (value != correctValue);

            if (disableNotes == true)
            {
                foreach (var item in notes)
                    item.SetActive(false);
            }

            GameManager.instance.cellNumberSystem.ClearNote(value, position);

            foreach (var item in Get3x3())
            {
                GameManager.instance.cellNumberSystem.ClearNote(value, item.position);
            }

            GameManager.instance.cellNumberSystem.CheckCorrectCell();

            return true;
        }

        /// <summary>
        /// Treats each decimal digit as a separate note. For example, 135 turns on notes 1, 3 and
        /// 5. A 0 digit would index notes[-1].
        /// </summary>
        public void SetNote(int value)
        {
            foreach (var item in value.ToString())
                SetNote(int.Parse(item.ToString()), true);
        }

        public void SetNote(int value, bool state)
        {
            // Notes are ignored on given cells and on cells that already hold a digit.
            if (cellState.isGiven == true || this.value > 0)
                return;

            notes[value - 1].SetActive(state);
        }

        public void SetNotes(List<int> values)
        {
            foreach (var n in notes)
                n.SetActive(false);

            for (int i = 0; i < values.Count; i++)
            {
                int index = values[i] - 1;
                notes[index].SetActive(true);
            }
        }

        /// <summary>
        /// Order matters: focus overrides highlight, and selection overrides both.
        /// </summary>
        public void UpdateColor()
        {
            if (cellState.isHighlighted == true)
                background.color = GameManager.instance.themeColors.cellHighlight;
            else // Else if not highlighted then clear color
                background.color = GameManager.instance.themeColors.cellNormal;

            if (cellState.isFocused == true)
                background.color = GameManager.instance.themeColors.cellFocused;

            if (cellState.isSelected == true) // Then if selected overwrite with selected color
                background.color = GameManager.instance.themeColors.cellSelected;
        }

        /// <summary>
        /// A null selection clears the highlight but leaves isFocused as it was.
        /// </summary>
        public void UpdateState(Cell selectedCell)
        {
            cellState.isHighlighted = IsRelated(selectedCell);

            if (selectedCell != null)
            {
                // Cells showing the same non-zero digit as the selection are focused.
                cellState.isFocused = (value > 0 && value == selectedCell.value);
            }

            UpdateColor();
        }

        public void UpdateFinishState()
        {
            cellState.isFocused = true;
        }

        /// <summary>
        /// Relies on each note object being named with its digit.
        /// </summary>
        public List<int> GetAvailableNotesValues()
        {
            return notes.Where(x => x.activeSelf == true)
                .Select(x => int.Parse(x.name)).ToList();
        }

        /// <summary>
        /// Only the shared row or column counts as related. The shared box does not.
        /// </summary>
        public bool IsRelated(Cell cell)
        {
            if (cell == null)
                return false;

            if (position.x == cell.position.x)
                return true;
            else if (position.y == cell.position.y)
                return true;

            return false;
        }

        public List<Cell> GetRow(bool includeSelf = true)
        {
            var row = GameManager.instance.cellNumberSystem.cells.FindAll(
                x => x.position.y == position.y
            );

            if (includeSelf == false)
                row.Remove(this);

            return row;
        }

        public List<Cell> GetColumn(bool includeSelf = true)
        {
            var column = GameManager.instance.cellNumberSystem.cells.FindAll(
                x => x.position.x == position.x
            );

            if (includeSelf == false)
                column.Remove(this);

            return column;
        }

        public List<Cell> Get3x3(bool includeSelf = true)
        {
            // Integer division snaps to the box corner. For example, x = 7 gives 6.
            var start = new Vector2Int(position.x / 3 * 3, position.y / 3 * 3);
            var _3x3 = GameManager.instance.cellNumberSystem.cells.FindAll(
                    x => x.position.x >= start.x &&
                         x.position.x < start.x + 3  &&
                         x.position.y >= start.y &&
                         x.position.y < start.y + 3
            );

            if (includeSelf == false)
                _3x3.Remove(this);

            return _3x3;
        }

        public int GetEmptyCellCountInRow()
        {
            var number = 0;

            foreach (var cell in GameManager.instance.cellNumberSystem.cells.FindAll(x => x.position.y == position.y))
            {
                if (cell.value == 0)
                    number++;
            }

            return number;
        }

        public int GetEmptyCellCountInColumn()
        {
            var number = 0;

            foreach (var cell in GameManager.instance.cellNumberSystem.cells.FindAll(x => x.position.x == position.x))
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
            var _3x3 = GameManager.instance.cellNumberSystem.cells.FindAll(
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
            var activeNotes = notes.Where(x => x.activeSelf == true).ToArray();
            return activeNotes.Select(x => int.Parse(x.name)).ToList();
        }

        public Information GetCellInformation()
        {
            return new Information(hasActiveNotes, GetCurrentNotes());
        }

        public bool HasCorrectValue()
        {
            return value == correctValue;
        }

        #endregion
    }
}

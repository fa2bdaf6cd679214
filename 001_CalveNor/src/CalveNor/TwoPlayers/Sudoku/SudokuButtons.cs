/*
 * Keeps the Sudoku action buttons (hint, notes, undo, clear) in step with the game. UpdateButtons
 * enables or disables each one from the selected cell, the controller's move list and its notes
 * mode. The Set methods recolour a button's icon and background between the active and inactive
 * colours. Setup and Reset switch the notes-mode look off, and CheckForFinishedGame disables every
 * button once each cell holds its correct digit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.TwoPlayers.Sudoku
{
    public class SudokuButtons : MonoBehaviour
    {
        #region Variables

        public Bottone hint;
        public Bottone notes;
        public Bottone undo;
        public Bottone clear;
        public GameObject notesActive;
        public Color iconActive;
        public Color backgroundActive;
        public Color iconInactive;
        public Color backgroundInactive;

        // References
        [Header("References")]
        public Image hintIcon;
        public Image hintBackground;
        public Image notesIcon;
        public Image notesBackground;
        public Image undoIcon;
        public Image undoBackground;
        public Image clearIcon;
        public Image clearBackground;

        public GameObject hintLoading;
        public GameObject hintLoaded;

        // The notes button's picture, coloured by notes mode.
        public Image notesImage;
        public Color notesImageColorActive;
        public Color notesImageColorNormal;

        #endregion
        #region Update

        private void Update()
        {
        }

        #endregion

        #region Public Methods

        public void UpdateButtons(Cell selectedCell)
        {
            // Hint, notes, undo and clear all need a selected cell, and the hint button is also
            // hidden whenever it ends up disabled.
            hint.SetDisabledDirectly(selectedCell == null, false);
            hint.gameObject.SetActive(!hint.disabled);

            notes.SetDisabledDirectly(selectedCell == null, false);

            undo.SetDisabledDirectly(
                selectedCell == null ||
                SudokuController.instance.moves.Count == 0,
                false
            );

            // Clear is offered only for a selected, non-given cell that holds a digit; a value of
            // 0 or less disables it.
            clear.SetDisabledDirectly(
                selectedCell == null ||
                selectedCell.state == CellState.GivenCell ||
                selectedCell.value <= 0,
                false
            );

            // Only the notes-active marker follows the controller's mode here; the notes colours
            // change through ActivateNotes.
            notesActive.SetActive(SudokuController.instance.isInNotesMode);
        }

        /// <summary>
        /// Notes mode starts off.
        /// </summary>
        public void Setup()
        {
            ActivateNotes(false);
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset, so this runs there too.
        /// </summary>
        public void Reset()
        {
            Setup();
        }

        /// <summary>
        /// A finished game takes no more button taps.
        /// </summary>
        public void CheckForFinishedGame()
        {
            // All is true for an empty list, so with no cells the buttons are disabled as well.
            if (SudokuController.instance.Cells.All(c => c.HasCorrectValue()))
                DisableAll();
        }

        public void DisableAll()
        {
            hint.SetDisabledDirectly(true, false);
            notes.SetDisabledDirectly(true, false);
            undo.SetDisabledDirectly(true, false);
            clear.SetDisabledDirectly(true, false);
        }

        public void SetHint(bool hasCorrectValue, bool rewardReady)
        {
            Color iconColor = hasCorrectValue == true ? iconActive : iconInactive;
            Color backgroundColor = hasCorrectValue == true ? backgroundActive : backgroundInactive;

            hintIcon.color = iconColor;
            hintBackground.color = backgroundColor;

            // Exactly one of the two hint markers shows: the loading one until rewardReady is
            // true, then the loaded one.
            hintLoading.SetActive(rewardReady == false);
            hintLoaded.SetActive(rewardReady == true);
        }

        public void SetUndo(bool state)
        {
            Color iconColor = state == true ? iconActive : iconInactive;
            Color backgroundColor = state == true ? backgroundActive : backgroundInactive;

            undoIcon.color = iconColor;
            undoBackground.color = backgroundColor;
        }

        public void SetClear(bool state)
        {
            Color iconColor = state == true ? iconActive : iconInactive;
            Color backgroundColor = state == true ? backgroundActive : backgroundInactive;

            clearIcon.color = iconColor;
            clearBackground.color = backgroundColor;
        }

        public void SetNotes(bool state)
        {
            Color iconColor = state == true ? iconActive : iconInactive;
            Color backgroundColor = state == true ? backgroundActive : backgroundInactive;

            notesIcon.color = iconColor;
            notesBackground.color = backgroundColor;
        }

        /// <summary>
        /// Sets the marker, the picture colour and the icon and background colours together, so all
        /// of them stay matched to the mode.
        /// </summary>
        public void ActivateNotes(bool state)
        {
            notesActive.SetActive(state);
            notesImage.color = state ? notesImageColorActive : notesImageColorNormal;
            SetNotes(state);
        }

        #endregion
    }
}

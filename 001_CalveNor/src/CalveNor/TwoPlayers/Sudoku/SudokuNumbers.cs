using System.Collections.Generic;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CalveNor.TwoPlayers.Sudoku
{
    /// <summary>
    /// Drives the nine number buttons, picking availability and colors from notes mode and the
    /// given usage data.
    /// </summary>
    public class SudokuNumbers : MonoBehaviour
    {
        /// <summary>
        /// Every array is indexed 0-8 for the numbers 1-9, so each one needs at least nine entries
        /// in the same order.
        /// </summary>
        [SerializeField] private Image[] numberBackgrounds;
        [SerializeField] private TMP_Text[] numberTexts;
        [SerializeField] private Button[]  numberButtons;
        [SerializeField] private ParticleSystem[] numberParticles;
        public ColorScheme[] colorSchemes;
        // Told the selected cell's digit (-1 for a given cell).
        public UnityEvent<int> NumberButtonPressedEvent = new UnityEvent<int>();

        /// <summary>
        /// Every number can be chosen at the start.
        /// </summary>
        public void Setup()
        {
            UpdateNumbers(false, null, Enumerable.Repeat(true, 9).ToArray(), Enumerable.Range(1, 9).ToList());
        }

        public void Reset()
        {
            Setup();
        }

        /// <summary>
        /// A number whose nine cells all hold it rightly can't be chosen any more; its particles play
        /// as it completes. colorIndex is the colour the board was dealt.
        /// </summary>
        public void FixCorrectCells(int colorIndex)
        {
            SudokuController controller = SudokuController.instance;
            bool[] canBeUsed = new bool[9];
            for (int i = 0; i < 9; i++)
            {
                canBeUsed[i] = controller.Cells.Count(c => c.number == i + 1 && c.HasCorrectValue()) < 9;
                if (!canBeUsed[i] && numberButtons[i].enabled)
                    PlayCompleteParticle(i);
            }
            UpdateNumbers(controller.isInNotesMode, controller.selectedCell, canBeUsed, Enumerable.Range(1, 9).ToList());
        }

        /// <summary>
        /// Updates the available numbers to be chosen from and how they look based on the passed parameters
        /// </summary>
        /// <param name="isInNotesMode">Whether it is in notes mode</param>
        /// <param name="selectedCell">The currently selected cell</param>
        /// <param name="canBeUsedInGame">A list of bools specifying whether a number can still be chosen regularly</param>
        /// <param name="canBeUsedInNotes">A list usable numbers in notes</param>
        public void UpdateNumbers(bool isInNotesMode, Cell selectedCell, bool[] canBeUsedInGame,
            List<int> canBeUsedInNotes)
        {
            // go through all the numbers
            for (int i = 1; i <= 9; i++)
            {
                // the numbers are 1-9 while the arrays are 0-8, so we have to subtract 1 from the number
                int number = i - 1;
                // keep a copy of the number for the click handler
                int value = i;
                // disable the number text since we'll later enable it based on whether the number can be used or not
                numberTexts[number].enabled = false;

                // set isAvailable to false by default, we'll check later whether it can be used or not
                bool isAvailable = false;
                // this number can be used if we're in notes mode and it is in the right list of usable notes
                if (isInNotesMode && canBeUsedInNotes.Contains(i))
                    isAvailable = true;
                // or if it can be used regularly
                if (!isInNotesMode && canBeUsedInGame[number])
                    isAvailable = true;
                
                // only handle button state if it is different from the isInNotes state (otherwise it's
                // already in the right state)
                if (isAvailable != numberButtons[number].enabled)
                {
                    // send the place note/number request if the button is clicked
                    numberButtons[number].onClick.RemoveAllListeners();
                    // The lambda reads the mode and the selected cell when clicked, as listeners
                    // are only replaced when the enabled state flips.
                    numberButtons[number].onClick.AddListener(() =>
                    {
                        if (SudokuController.instance.isInNotesMode)
                            SudokuController.instance.PlaceNoteRequest(SudokuController.instance.selectedCell, value);
                        else
                            SudokuController.instance.PlaceNumberRequest(SudokuController.instance.selectedCell, value);
                    });
                    // change the button state to isAvailable (so it can be clicked)
                    numberButtons[number].enabled = isAvailable;
                }
                
                // set the colors to what they should be based on whether it's usable and whether it's in notes mode
                ColorScheme colorScheme = GetColorScheme(isAvailable, isInNotesMode);
                // Both assignments read GetColorScheme's result, which is null when no scheme
                // matches the pair, so colorSchemes needs one entry for each of the four
                // combinations.
                numberBackgrounds[number].color = colorScheme.backgroundColor;
                numberTexts[number].color = colorScheme.numberColor;
                
                // turn on the text meshes that are usable
                if (isAvailable)
                    numberTexts[number].enabled = true;
            }
        }

        /// <summary>
        /// Disables the buttons and updates their looks to be disabled
        /// </summary>
        public void DisableAll()
        {
            // Texts stay enabled here, so numbers remain visible but use the unavailable,
            // non-notes colors.
            for (int i = 0; i < 9; i++)
            {
                numberButtons[i].enabled = false;
                numberTexts[i].enabled = true;
                numberTexts[i].color = GetColorScheme(false, false).numberColor;
                numberBackgrounds[i].color = GetColorScheme(false, false).backgroundColor;
            }
        }
        
        /// <summary>
        /// Playing the particle bursting for when the user has completed 1-9 (once for each number)
        /// </summary>
        /// <param name="index">The index for which set of particles to be played (goes in order of the UI)</param>
        public void PlayCompleteParticle(int index)
        {
            // The index is 0-based and goes straight into the array, with no range check.
            numberParticles[index].Play();
        }

        /// <summary>
        /// Gets the right color scheme based on whether the number is available to be chosen or whether it's in notes
        /// mode
        /// </summary>
        /// <param name="isAvailable">Whether the number is available to be chosen (or pressed)</param>
        /// <param name="isInNotesMode">Whether it is in notes mode</param>
        /// <returns>A color scheme based on the two inputs</returns>
        public ColorScheme GetColorScheme(bool isAvailable, bool isInNotesMode)
        {
            // The first match wins, so duplicate entries for the same pair shadow the later ones.
            foreach (ColorScheme colorScheme in colorSchemes)
                if (colorScheme.isAvailable == isAvailable && colorScheme.isInNotesMode == isInNotesMode)
                    return colorScheme;
            Debug.LogError("This shouldn't happen");
            return null;
        }

        /// <summary>
        /// How a puzzle shared by two players is split: the cell the player starts from, and
        /// whether the player gets the corners.
        /// </summary>
        public class SamePuzzleType
        {
            public Vector2Int cellToAssign;
            public bool isCorners;
        }

        [System.Serializable]
        public class ColorScheme
        {
            public bool isInNotesMode;
            public bool isAvailable;
            public Color backgroundColor;
            public Color numberColor;
        }
    }
}

using UnityEngine;

namespace CalveNor.TwoPlayers.Sudoku
{
    /// <summary>
    /// A cell's notes: one NoteValue for each digit 1-9, in order.
    /// </summary>
    public class PossibleNumbers : MonoBehaviour
    {
        public NoteValue[] noteValues;

        /// <summary>
        /// Shows note k (noteValue) as the information marks it.
        /// </summary>
        public void SetNote(Cell.Information info, NoteValue noteValue, int k)
        {
            if (info.noteHelpValues != null && info.noteHelpValues[k - 1])
                noteValue.Show();
            else
                noteValue.Hide();
        }
    }

    /// <summary>
    /// One note digit, on an object named by it; it exists while shown.
    /// </summary>
    public class NoteValue : MonoBehaviour
    {
        public int number;
        public bool exists => gameObject.activeSelf;

        public void Show() => gameObject.SetActive(true);

        public void Hide() => gameObject.SetActive(false);
    }

    /// <summary>
    /// The picture a given cell wears.
    /// </summary>
    public class GivenSprites : MonoBehaviour
    {
        public void Hide() => gameObject.SetActive(false);

        public void ApplyToCell(Cell cell) => gameObject.SetActive(cell.fixedSkin);
    }

    /// <summary>
    /// One step of the win animation; the next one follows it.
    /// </summary>
    public class Node : MonoBehaviour
    {
        public Node nextNode;
    }

    /// <summary>
    /// Shows the game's panels, children named by the panel.
    /// </summary>
    public class GUIManager : MonoBehaviour
    {
        public static GUIManager Instance;

        private void Awake() => Instance = this;

        public void ShowPanel(string panel) => transform.Find(panel).gameObject.SetActive(true);
    }
}

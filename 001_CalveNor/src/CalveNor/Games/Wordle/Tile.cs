/*
 * Shows one board letter and colours it by LetterState. SetLetter stores the letter and displays
 * it uppercase, or blank for non-letters. SetState, which the State property also routes through,
 * stores the state and then ReapplyState paints the outline, fill and text. Correct and
 * PartiallyCorrect wrap the letter in a white rich-text colour tag, while other states take their
 * colours from the state's own fillColor and tileTextColor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Wordle
{
    public class Tile : MonoBehaviour
    {
        public LetterState state { get; private set; }
        public char letter { get; private set; }
        public LetterState State { get => state; set => SetState(value); }
        // The tile's place in its row.
        public int i => System.Array.IndexOf(GetComponentInParent<Row>().tiles, this);
        private bool canTap = true;
        [SerializeField] TextMeshProUGUI text;
        [SerializeField] Image fill;
        [SerializeField] Outline outline;

        private void Awake()
        {
            // trick to pre-compile shaders
            Color textColor = text.color;
            text.color = Color.clear;
            // Setting 'A' first matters: letter starts as default, so SetLetter(default) alone
            // would return early and nothing would be rendered.
            SetLetter('A');
            SetLetter(default);
            text.color = textColor;
        }

        public void SetLetter(char letter)
        {
            // An equal letter leaves the text untouched, so a colour tag written by ReapplyState
            // stays until a different letter arrives.
            if (this.letter == letter)
                return;

            this.letter = letter;
            if (char.IsLetter(letter))
                text.text = letter.ToString().ToUpper();
            else
                text.text = string.Empty;
        }

        public void SetState(LetterState state)
        {
            this.state = state;
            ReapplyState();
        }

        public void ReapplyState()
        {
            if (state == LetterState.Correct)
            {
                outline.enabled = false;
                fill.color = Style.Correct;
                // ToHtmlStringRGB(Color.white) gives "FFFFFF", producing text such as
                // <color=#FFFFFF>A</color>.
                string hex = ColorUtility.ToHtmlStringRGB(Color.white);
                text.text = $"<color=#{hex}>{letter.ToString().ToUpper()}</color>";
            }
            else if (state == LetterState.PartiallyCorrect)
            {
                outline.enabled = false;
                fill.color = Style.PartiallyCorrect;
                string hex = ColorUtility.ToHtmlStringRGB(Color.white);
                text.text = $"<color=#{hex}>{letter.ToString().ToUpper()}</color>";
            }
            else
            {
                outline.enabled = false;
                fill.color = state.fillColor;
                text.color = state.tileTextColor;
            }
        }

        // Whether tapping the tile moves the typing there.
        public void SetCanTap(bool canTap)
        {
            this.canTap = canTap;
        }
    }
}

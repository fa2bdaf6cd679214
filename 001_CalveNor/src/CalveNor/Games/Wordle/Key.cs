/*
 * Drives one on-screen keyboard key. It labels the key with a letter, colours its fill from Style
 * according to a LetterState, and can briefly enlarge it. The first SetState or ResetState call
 * takes a snapshot of the fill and text colours, which later ResetState calls restore before
 * returning the key to Incorrect with no state set.
 */
using System.Collections;
using CalveNor.SyviRex;
using QuaroZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Wordle
{
    public class Key : KeyBase
    {
        public LetterState State { get; private set; }
        public bool StateIsSet { get; private set; }
        public KeyState state;

        [SerializeField] private Image fill;
        [SerializeField] private TextMeshProUGUI text;
        private bool startStateSaved;
        private Color startColor;
        private Color startTextColor;
        private Color textColor;

        public void ReapplyState() => SetState(State);

        /// <summary>
        /// State and fill are only replaced when the new state is not worse than the one already
        /// held. A key already marked Correct therefore stays Correct.
        /// </summary>
        public void SetState(LetterState state, bool isDefault = false)
        {
            // The snapshot is taken only once, so later resets go back to these colours and not to
            // a colour painted by an earlier SetState.
            if (!startStateSaved)
            {
                startColor = fill.color;
                startTextColor = text.color;
                startStateSaved = true;
            }

            if (State.IsBetterThan(state))
                return;

            if (state == LetterState.Correct)
            {
                fill.color = Style.Correct;
                textColor = Color.white;
            }
            else if (state == LetterState.PartiallyCorrect)
            {
                fill.color = Style.PartiallyCorrect;
                textColor = Color.white;
            }
            else
            {
                fill.color = Style.Incorrect;
                textColor = Color.white;
            }

            this.State = state;
            // A default call still paints the key but leaves StateIsSet false, which separates a
            // placeholder colouring from a real result.
            StateIsSet = !isDefault;
        }

        public override void ResetState()
        {
            base.ResetState();
            if (startStateSaved)
            {
                fill.color = startColor;
                text.color = startTextColor;
            }
            else
            {
                startColor = fill.color;
                startTextColor = text.color;
                startStateSaved = true;
            }
            
            // The next SetState is then compared against Incorrect instead of against the previous
            // game's state.
            State = LetterState.Incorrect;
            StateIsSet = false;
        }

        public void SetLetter(char c)
        {
            // The same character goes to the base key's value and to the visible label.
            SetKey(KeyCode, c.ToString());
            text.text = c.ToString();
        }

        public void Bulge()
        {
            // The key grows to 1.2 times its size for 0.05 s and then returns to 1.
            StartCoroutine(Corofev());
            IEnumerator Corofev()
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1);
                yield return new WaitForSeconds(0.05f);
                transform.localScale = new Vector3(1f, 1f, 1);
            }
        }
    }
}

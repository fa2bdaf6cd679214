/*
 * Colors a keyboard key to show the state of its letter, and can disable or reset it. The first
 * SetState call records the key's starting fill and text colors. ResetState calls SetState first,
 * so the colors it restores are the ones from before any state was applied.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.Games.Wordfinder;
using CalveNor.SyviRex;

namespace CalveNor.Games.Hangman
{
    public class Key : KeyBase
    {
        public LetterState state { get; private set; }

        [SerializeField] Image fill;
        [SerializeField] TextMeshProUGUI text;
        Color textColor; // For saving the black color of the text.

        bool startStateSaved = false;
        Color startColor;
        Color startTextColor; // For saving the black color of the text.
        public GameObject strike;

        public void SetDisabled(bool disabled)
        {
            GetComponent<Button>().interactable = !disabled;
        }

        public void SetState(LetterState state)
        {
            this.state = state;
            // The starting colors are captured only once, before any branch below recolors the
            // key, so later calls cannot overwrite them with state colors.
            if(!startStateSaved) { startStateSaved = true; startColor = fill.color; startTextColor = text.color; textColor = text.color; }

            if(state == LetterState.Present) {
                fill.color = Main.i.theme.correct;
                //Fixes the strike animation not working if it was added after the key was on the correct position.
                if(strike.activeSelf) strike.GetComponent<Strike>().time = 0f;
            }else
            if(state == LetterState.Correct) {
                fill.color = Main.i.theme.correctDarkened;
                text.color = textColor;
            }else
            if(state == LetterState.Filled) {
                fill.color = Main.i.theme.filled;
            }else
            if(state == LetterState.Used) {
                text.color = Color.white;
                // Used swaps the key's look: the fill takes the saved dark text color and the text
                // turns white.
                fill.color = textColor;
            }else
            if(state == LetterState.Absent) {
                text.color = Color.white;
                // Absent looks almost the same as Used, but the fill is pure black instead of the
                // saved text color.
                fill.color = Color.black;
            }else{
                    Debug.LogError("Invalid key state");
            }
        }
        
        public override void ResetState()
        {
            SetState(LetterState.Empty);
            text.color = startTextColor;
            fill.color = startColor;
            GetComponent<Button>().interactable = true;
            // The correct sound plays only when a strike was showing and is hidden here, not on
            // every reset.
            if(strike.activeSelf) {
                strike.SetActive(false);
                Main.PlayAudio(Main.i.audioClips.correct, true);
            }
        }
    }
}

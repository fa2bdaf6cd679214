/*
 * Sets the submit button's label and colours for the three values of a nullable flag, and adds
 * click handlers to the Unity Button. The colours come from the Scheme returned by the scheme
 * property, which reads darkModeScheme.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace CalveNor.Games.Wordle
{
    public class SubmitButton : MonoBehaviour
    {
        [SerializeField] private Scheme darkModeScheme;
        [SerializeField] private Scheme lightModeScheme;
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Image fill;
        [SerializeField] private Button button;
        private Scheme scheme => darkModeScheme;

        /// <summary>
        /// Unity's AddListener appends, so calling this twice makes one click invoke both
        /// callbacks.
        /// </summary>
        public void SetOnClick(UnityAction callback) => button.onClick.AddListener(callback);

        /// <summary>
        /// Null means the word can be submitted, false means more letters are needed, and true
        /// means the word is invalid. For example, SetCanSubmit(true) shows "Invalid Word".
        /// </summary>
        public void SetCanSubmit(bool? can)
        {
            if (can == null)
            {
                text.text = "Submit";
                text.color = scheme.canSubmitTextColor;
                fill.color = scheme.canSubmitColor;
            }
            else if (can == false)
            {
                text.text = "Need More Letters";
                text.color = scheme.needMoreLettersTextColor;
                fill.color = scheme.needMoreLettersColor;
            }
            else
            {
                text.text = "Invalid Word";
                text.color = scheme.invalidWordTextColor;
                fill.color = scheme.invalidWordColor;
            }
        }

        /// <summary>
        /// Serializable so that its six colours, a fill and a text colour for each outcome, can be
        /// set in the Inspector.
        /// </summary>
        [Serializable]
        public class Scheme
        {
            public Color canSubmitColor;
            public Color needMoreLettersColor;
            public Color invalidWordColor;
            public Color canSubmitTextColor;
            public Color needMoreLettersTextColor;
            public Color invalidWordTextColor;
        }
    }
}

/*
 * Shows one letter in a tile and keeps it as a character; SetState only takes the text color from
 * the state, leaving fill and outline unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.Hangman
{
	public class Tile : MonoBehaviour
	{
		public char letter { get; private set; }
		public TextMeshProUGUI Text => text;

		[SerializeField] TextMeshProUGUI text;
		[SerializeField] Image fill;
		[SerializeField] Outline outline;

        void Awake() {
        }

		public void SetLetter(char letter)
		{
			this.letter = letter;
			text.text = $"{letter}";
		}

		public void SetState(TileState state)
		{
			text.color = state.textColor;
		}
	}
}

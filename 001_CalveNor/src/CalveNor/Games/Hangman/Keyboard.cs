/*
 * Gives Hangman its own keyboard type, adding nothing to the base.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.SyviRex;

namespace CalveNor.Games.Hangman
{
	public class Keyboard : CalveNor.SyviRex.Keyboard
	{
	}
}

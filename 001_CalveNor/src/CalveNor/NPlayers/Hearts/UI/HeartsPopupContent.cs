/*
 * Base popup section; HeartsPopup calls InitContent with the game and difficulty, and this default
 * does nothing.
 */
using CalveNor.NPlayers.Hearts.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.NPlayers.Hearts.UI
{
	using CalveNor.Shared.NPlayers;
	[RequireComponent(typeof(HeartsPopup))]
	public class HeartsPopupContent : MonoBehaviour
	{
		public virtual void InitContent(HsGame game, Difficulty difficulty)
		{
		}
	}
}

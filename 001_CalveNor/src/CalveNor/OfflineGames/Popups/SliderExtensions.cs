using CalveNor.Shared.NPlayers;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Popups
{
    internal static class SliderExtensions
    {
        /// <summary>
        /// The difficulty a difficulty slider stands at: its value is the Difficulty's.
        /// </summary>
        internal static Difficulty Diff(this Slider slider)
        {
            return (Difficulty)slider.value;
        }
    }
}

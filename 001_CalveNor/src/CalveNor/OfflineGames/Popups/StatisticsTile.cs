/*
 * Holds a TextMeshPro label and writes a given string into it; StatisticsPopupView fills its tiles
 * through SetText.
 */
using TMPro;
using UnityEngine;

namespace CalveNor.OfflineGames.Popups
{
    public class StatisticsTile : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;

        public void SetText(string txt)
        {
            text.text = txt;
        }
    }
}

/*
 * Swaps an Image's sprite between a light and a dark variant, reading MMS_DarkMode.darkMode once
 * in Awake and again whenever Apply is called.
 */
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Loader
{
    public class OfflineGamesLoaderViewGraphicToggler : MonoBehaviour
    {
        [SerializeField] private Sprite lightModeSprite;
        [SerializeField] private Sprite darkModeSprite;
        [SerializeField] private Image image;

        private void Awake()
        {
            Apply();
        }

        public void Apply()
        {
            image.sprite = MMS_DarkMode.darkMode ? darkModeSprite : lightModeSprite;
        }
    }
}

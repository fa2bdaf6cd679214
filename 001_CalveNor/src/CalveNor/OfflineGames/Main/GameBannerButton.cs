using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Popups;

namespace CalveNor.OfflineGames.Main
{
    /// <summary>
    /// One banner in the games list. Its references are assigned in the Unity inspector, not in
    /// code.
    /// </summary>
    internal class GameBannerButton : MonoBehaviour
    {
        [SerializeField]
        internal Game.GameInfo gameInfo;

        [SerializeField]
        internal TextMeshProUGUI gameTitle;

        [SerializeField]
        private GameObject favouriteBadge;

        [SerializeField]
        private GameObject newBadge;

        private bool isGameBannerValid = false;

        /// <summary>
        /// Public, so Unity serializes it and other classes can read or set it directly.
        /// </summary>
        public int originalIndex;

        private void OnEnable()
        {
            
        }

        private void Awake()
        {
            
        }

        public void OnTouchDown()
        {
            
        }

        public void Pressed()
        {
            
        }

        private bool GameInfoIsValid()
        {
            return false;
        }

        public void SetFavouriteBadgeShowing(bool show)
        {
            
        }
    }
}

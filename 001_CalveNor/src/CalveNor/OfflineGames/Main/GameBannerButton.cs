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

        /// <summary>
        /// The badge follows the saved favourites each time the banner shows.
        /// </summary>
        private void OnEnable()
        {
            if (isGameBannerValid)
                SetFavouriteBadgeShowing(Favourites.Instance.IsFavourite(gameInfo.id));
        }

        /// <summary>
        /// A banner without a game (the house-ad banners) keeps its own button and title.
        /// </summary>
        private void Awake()
        {
            isGameBannerValid = GameInfoIsValid();
            if (!isGameBannerValid)
                return;
            gameTitle.text = gameInfo.title.GetValutaAppropriata();
        }

        /// <summary>
        /// Touching a banner stops the list's scroll to the top.
        /// </summary>
        public void OnTouchDown()
        {
            GamesListPopupView.instance.OnViewportPressed();
        }

        /// <summary>
        /// A two-player game asks first who plays, a game with difficulties which one; any other
        /// game starts at once.
        /// </summary>
        public void Pressed()
        {
            if (!isGameBannerValid)
                return;
            if (gameInfo.isTwoPlayer)
                GamesListPopupView.instance.OpenGameModePopup(gameInfo);
            else if (!string.IsNullOrEmpty(gameInfo.difficultyKey))
                GamesListPopupView.instance.OpenGameDifficultyPopup(gameInfo);
            else
                GamesListPopupView.instance.StartGame(gameInfo);
        }

        /// <summary>
        /// The favourite badge's button: adds the game to the favourites or takes it out.
        /// </summary>
        public void FavouritePressed()
        {
            if (Favourites.Instance.IsFavourite(gameInfo.id))
                Favourites.Instance.RemoveFavourite(gameInfo.id);
            else
                Favourites.Instance.AddFavourite(gameInfo.id);
            SetFavouriteBadgeShowing(Favourites.Instance.IsFavourite(gameInfo.id));
            GamesListPopupView.instance.PlaceFavouritesFirst();
        }

        private bool GameInfoIsValid()
        {
            return gameInfo != null && !string.IsNullOrEmpty(gameInfo.id) && gameInfo.includeInRelease;
        }

        public void SetFavouriteBadgeShowing(bool show)
        {
            favouriteBadge.SetActive(show);
        }
    }
}

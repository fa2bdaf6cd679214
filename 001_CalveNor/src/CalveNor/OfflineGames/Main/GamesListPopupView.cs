/*
 * Drives the main games menu. Awake records every banner's place among its siblings and splits the
 * banners into game banners, looked up by game id, and the banners from firstNonGameButton on.
 * Each Open, and each favourite toggle on a banner, calls PlaceFavouritesFirst to reorder the
 * siblings. Banners reach this popup through the static instance, and from there start a game or
 * open the mode or difficulty popup. A DOTween scroll back to the top of the list can be stopped
 * by any touch on it.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.OfflineGames;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Popups;
using UnityEngine.SceneManagement;
using CalveNor.Shared.Models;
using CalveNor.SyviRex;
using CalveNor.Interop;
using CalveNor.Shared.Views;

namespace CalveNor.OfflineGames.Main
{
    internal class GamesListPopupView : DarkModeSupportingPopupView
    {
        [SerializeField]
        private GameObject removeAdsButton;

        [SerializeField]
        private RectTransform settingsButton;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private GameBannerButton connect4;

        [SerializeField]
        private GameBannerButton z248;

        [SerializeField]
        private GameBannerButton z048;

        [SerializeField]
        private GameBannerButton solitaire;

        [SerializeField]
        private GameBannerButton tris;

        [SerializeField]
        private GameBannerButton freecell;

        [SerializeField]
        private GameBannerButton blockPuzzle;

        [SerializeField]
        private GameBannerButton cardParty;

        [SerializeField]
        private GameBannerButton ludo;

        [SerializeField]
        private GameBannerButton firstNonGameButton;

        [SerializeField]
        [Tooltip("Lower = faster")]
        private float scrollToTopTempo = 50f;

        private bool adjustedPositioning = false;

        private bool movingToTop = false;
        private DG.Tweening.Tween movingToTopTween;

        private bool hadFavouritePreviously;

        internal static GamesListPopupView instance { get; private set; }

        private GameBannerButton[] allButtons;
        private List<GameBannerButton> allGameButtons = new List<GameBannerButton>();
        private List<GameBannerButton> allNonGameButtons = new List<GameBannerButton>();
        private Dictionary<string, GameBannerButton> allButtonsByGameId = new Dictionary<string, GameBannerButton>();

        private int prevNFavourites;

        internal override void Awake()
        {
            base.Awake();
            // Banners call through this static instance, so it must be set before any of them are
            // pressed; if two of these popups wake, the last one set wins.
            instance = this;
            // Banners from firstNonGameButton on are not games (house ads); the rest are, one per id.
            allButtons = GetComponentsInChildren<GameBannerButton>(true);
            // With no firstNonGameButton set, the index is int.MaxValue and every banner counts as
            // a game.
            int firstNonGameIndex = firstNonGameButton != null ? firstNonGameButton.transform.GetSiblingIndex() : int.MaxValue;
            foreach (GameBannerButton button in allButtons)
            {
                // Read once, before any reordering, so it keeps the scene order. For example, with
                // siblings 0 to 9 and firstNonGameButton at 8, banners 0 to 7 are games and 8 and
                // 9 are not.
                button.originalIndex = button.transform.GetSiblingIndex();
                if (button.originalIndex >= firstNonGameIndex)
                {
                    allNonGameButtons.Add(button);
                }
                else
                {
                    allGameButtons.Add(button);
                    // Every game banner needs a gameInfo whose id is unique among them, because
                    // Dictionary.Add throws on a repeated key.
                    allButtonsByGameId.Add(button.gameInfo.id, button);
                }
            }
        }

        internal override void Open()
        {
            base.Open();
            PlaceFavouritesFirst();
            // The remove-ads button is hidden once the purchase has been made.
            ShowRemoveAdsButton(!RemoveAds.instance.purchased);
        }

        /// <summary>
        /// Favourites come first, in the order they were added; the other games keep their own
        /// order, and the non-game banners stay after them.
        /// </summary>
        internal void PlaceFavouritesFirst()
        {
            List<string> favourites = Favourites.Instance.Favorites;
            // Counts the sibling slots already filled, starting from the top.
            int index = 0;
            foreach (string gameId in favourites)
            {
                // A saved favourite with no banner is skipped and takes no slot.
                if (allButtonsByGameId.TryGetValue(gameId, out GameBannerButton button))
                    button.transform.SetSiblingIndex(index++);
            }
            // The siblings have already moved, so sorting by originalIndex brings back the scene
            // order. Example: games a, b and c at 0, 1 and 2 with favourites [c, a] give c at 0, a
            // at 1 and then b at 2, with the non-game banners after them.
            allGameButtons.Sort((a, b) => a.originalIndex.CompareTo(b.originalIndex));
            foreach (GameBannerButton button in allGameButtons)
            {
                if (!favourites.Contains(button.gameInfo.id))
                    button.transform.SetSiblingIndex(index++);
            }
            // The first time there are favourites the list shows them from the top.
            if (favourites.Count > prevNFavourites && !hadFavouritePreviously)
            {
                hadFavouritePreviously = true;
                MoveToTop();
            }
            prevNFavourites = favourites.Count;
        }

        /// <summary>
        /// The menu hides while the game plays.
        /// </summary>
        public void StartGame(GameInfo gameInfo)
        {
            Close();
            OfflineGamesGameView gameView = OfflineGamesGameView.instance;
            // The coroutine runs on the game view rather than on this popup, which Close has just
            // shut.
            gameView.StartCoroutine(gameView.StartGameCo(gameInfo, false, false));
        }

        public void OpenGameDifficultyPopup(GameInfo gameInfo)
        {
            PopupManager.instance.OpenPopup<GameDifficultyPopupView>(popupView => popupView.UpdateGameInfo(gameInfo));
        }

        /// <summary>
        /// Against the computer, with its difficulty, or against a friend.
        /// </summary>
        public void OpenGameModePopup(GameInfo gameInfo)
        {
            PopupManager.instance.OpenPopup<GameModeAndDifficultyPopupView>(popupView => popupView.UpdateGameInfo(gameInfo));
        }


        internal void ShowRemoveAdsButton(bool show)
        {
            removeAdsButton.SetActive(show);
        }

        /// <summary>
        /// Shares the app's store page.
        /// </summary>
        public void Share()
        {
            // The link is the store URL constant followed by the app's id.
            Application.OpenURL(Shared.Dict.STORE_REVIEW_URL + Shared.AssetSettings.AppId);
        }

        /// <summary>
        /// A touch on the list stops its scroll to the top.
        /// </summary>
        public void OnViewportPressed()
        {
            // Returns early when no scroll is running, so there is nothing to stop.
            if (!movingToTop)
                return;
            movingToTopTween.Kill();
            movingToTop = false;
        }

        // Used by the scroll-to-top button
        public void MoveToTop()
        {
            RectTransform content = scrollRect.content;
            // Any earlier tween is killed first so that two tweens don't both drive the content
            // position.
            movingToTopTween?.Kill();
            movingToTop = true;
            // The duration is proportional to the distance: y = -2000 with a tempo of 50 gives 2
            // s, and a tempo of 25 gives 1 s.
            float duration = Mathf.Abs(content.anchoredPosition.y) / 1000f * scrollToTopTempo / 50f;
            // Only y is tweened to 0 and x is kept; when the tween finishes, the flag is cleared
            // so that a later touch does nothing.
            movingToTopTween = DOTween.To(() => content.anchoredPosition, position => content.anchoredPosition = position, new Vector2(content.anchoredPosition.x, 0f), duration)
                .OnComplete(() => movingToTop = false);
        }

        private void ShowHouseAdForProduct(HouseAdPopupView.Product product)
        {
            HouseAdPopupView.Open(product);
        }

        public void ShowHouseAdFor2p()
        {
            ShowHouseAdForProduct(HouseAdPopupView.Product.TwoPlayers);
        }

        public void ShowHouseAdFor4p()
        {
            ShowHouseAdForProduct(HouseAdPopupView.Product.FourPlayers);
        }
    }
}

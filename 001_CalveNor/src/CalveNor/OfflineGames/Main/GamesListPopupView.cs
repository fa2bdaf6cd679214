using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Serialization;
using CalveNor.OfflineGames;
using CalveNor.OfflineGames.Game;
using CalveNor.OfflineGames.Popups;
using UnityEngine.SceneManagement;
using CalveNor.Shared.Models;
using CalveNor.SyviRex;

namespace CalveNor.OfflineGames.Main
{
    /// <summary>
    /// Main-menu games list. Dark-mode handling comes from DarkModeSupportingPopupView.
    /// </summary>
    internal class GamesListPopupView : DarkModeSupportingPopupView
    {
        [SerializeField]
        private GameObject removeAdsButton;

        [SerializeField]
        private RectTransform settingsButton;

        [SerializeField]
        private ScrollRect scrollRect;

        /// <summary>
        /// Each game banner has its own serialized field, so adding a game means adding a field
        /// here and assigning it in the inspector.
        /// </summary>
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

        /// <summary>
        /// This banner marks where the non-game banners begin in the list.
        /// </summary>
        [SerializeField]
        private GameBannerButton firstNonGameButton;

        /// <summary>
        /// As the tooltip says, a lower value scrolls to the top faster.
        /// </summary>
        [SerializeField]
        [Tooltip("Lower = faster")]
        private float scrollToTopTempo = 50f;

        private bool adjustedPositioning = false;

        private bool movingToTop = false;
        /// <summary>
        /// The tween is kept in a field so a scroll that is still running can be reached again
        /// later.
        /// </summary>
        private Tween movingToTopTween;

        private bool hadFavouritePreviously;

        /// <summary>
        /// Only this class can assign it, and whatever it last assigned is what other classes see.
        /// </summary>
        internal static GamesListPopupView instance { get; private set; }

        private GameBannerButton[] allButtons;
        /// <summary>
        /// These collections are created at declaration, so they are never null, even before Awake
        /// runs.
        /// </summary>
        private List<GameBannerButton> allGameButtons = new List<GameBannerButton>();
        private List<GameBannerButton> allNonGameButtons = new List<GameBannerButton>();
        /// <summary>
        /// Keys are unique, so Dictionary.Add throws if two banners share a game id.
        /// </summary>
        private Dictionary<string, GameBannerButton> allButtonsByGameId = new Dictionary<string, GameBannerButton>();

        private int prevNFavourites;

        internal override void Awake()
        {
            
        }

        internal override void Open()
        {
            
        }

        public void StartGame(GameInfo gameInfo)
        {
            
        }

        public void OpenGameDifficultyPopup(GameInfo gameInfo)
        {
            
        }

        public void OpenGameModePopup(GameInfo gameInfo)
        {
            
        }


        internal void ShowRemoveAdsButton(bool show)
        {
            
        }

        public void Share()
        {
            
        }

        public void OnViewportPressed()
        {
            
        }

        // Used by the scroll-to-top button
        public void MoveToTop()
        {
            
        }

        private void ShowHouseAdForProduct(HouseAdPopupView.Product product)
        {
            
        }

        public void ShowHouseAdFor2p()
        {
            
        }

        public void ShowHouseAdFor4p()
        {
            
        }
    }
}

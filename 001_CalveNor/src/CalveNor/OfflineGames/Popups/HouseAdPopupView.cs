/*
 * Shows a cross-promotion popup that plays a video for one promoted product and links to its store
 * page. Open picks the product index, with Random drawing one, and shows the matching promo
 * object. It then starts the child VideoPlayer from frame 0 and, when a positive counter was
 * given, starts a countdown that closes the popup. Closing runs the optional callback.
 * OpenStorePage may switch to the next promoted product, based on cross-promotion timing from
 * ApiOfflineGames, then opens that product's store URL and tracks the click.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

using CalveNor.Shared.ObvaLix;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.Networking;
using CalveNor.Shared.Common;
using CalveNor.OfflineGames.Api;
using UnityEngine.SceneManagement;
using CalveNor.OfflineGames.Popups;

namespace CalveNor.OfflineGames.Popups
{
    class HouseAdPopupView : ObvaLixPopupView
    {
        /// <summary>
        /// Values double as indexes into crossPromoteGames, videoClips and storeAppIds;
        /// ProductEnumToInt turns Random into a real index before the promo objects or clips are
        /// looked up.
        /// </summary>
        public enum Product
        {
            TwoPlayers,
            FourPlayers,
            Random,
        }

        /// <summary>
        /// Does not set counter, so no countdown is started for it; callers may leave out callback,
        /// and ClosePressed checks it for null.
        /// </summary>
        public static void Open(Product product, [System.Runtime.InteropServices.Optional] Action callback)
        {
            Shared.Views.PopupManager.instance.OpenPopup<HouseAdPopupView>(popupView =>
            {
                popupView.callback = callback;
                popupView.product = product;
            });
        }

        /// <summary>
        /// Sets counter; when it is positive, Open turns it into an automatic close after counter ×
        /// 60 seconds.
        /// </summary>
        public static void Open(int counter, Action callback, Product product = Product.Random)
        {
            Shared.Views.PopupManager.instance.OpenPopup<HouseAdPopupView>(popupView =>
            {
                popupView.counter = counter;
                popupView.callback = callback;
                popupView.product = product;
            });
        }

        public GameObject secondsTextWrapper;
        public TMP_Text secondsText;
        public GameObject closeButton;

        public GameObject[] crossPromoteGames;
        [SerializeField] private VideoClip[] videoClips;
        /// <summary>
        /// The store ids of the promoted apps, by product.
        /// </summary>
        [SerializeField] private string[] storeAppIds;

        private int counter;
        private Action callback;
        private long videoPlayerFrameOnClose;
        private VideoPlayer videoPlayer;
        private int currentIndex;
        private GameObject crossPromoteGame;
        private Product product;
        private bool blocked;

        internal override void Open()
        {
            base.Open();
            blocked = false;
            // Resolved once per open; Random picks among all entries of crossPromoteGames.
            currentIndex = ProductEnumToInt(product);
            crossPromoteGame = crossPromoteGames[currentIndex];
            crossPromoteGame.SetActive(true);
            UpdateCounter();
            videoPlayerFrameOnClose = 8 * 60;
            videoPlayer = startVideo(product);
            videoPlayer.frame = 0;
            videoPlayer.Play();
            // Only an ad given a counter closes by itself; the menu's stays until closed.
            if (counter > 0)
                StartCoroutine(CountDownCo());
        }

        private IEnumerator CountDownCo()
        {
            // Waits in unscaled real time, so a paused timescale does not stall it; counter 2
            // waits 120 seconds.
            yield return new WaitForSecondsRealtime(((long)(counter * 60)));

            UpdateCounter();
            // The user may have closed the popup during the wait; in that case it is not closed
            // again.
            if (!open) yield break;

            // Closing here also runs the callback through ClosePressed.
            ClosePressed();
        }

        private void UpdateCounter()
        {
            // Only reveals the close button.
            closeButton.SetActive(true);
        }

        public override void ClosePressed()
        {
            // The callback runs after the base close logic.
            base.ClosePressed();
            if (callback != null) callback();
        }

        /// <summary>
        /// Called when user taps addvertisement and gets linked to the
        /// apps' store or play url
        /// </summary>
        public void OpenStorePage()
        {
            blocked = true;

            var now = TimeServiceRenvevik.Now;
            ApiOfflineGames.CrossPromotionResetIfNeeded(now);
            if (ApiOfflineGames.GetCrossPromotionIsInLastHour(now))
            {
                // Let the player play an unlimited amount of games within one hour.
            }
            else
            {
                // Ad past one hour; go to the next cross promote video.
                currentIndex = ApiOfflineGames.GetCrossPromotionVideoNextPlay();
            }

            // The clip follows currentIndex, which changes only when ApiOfflineGames reports that
            // the last cross-promotion is not within the last hour.
            videoPlayer.source = VideoSource.VideoClip;
            videoPlayer.clip = getVideoClip((Product)currentIndex);

            // FourPlayers opens the four-player store page; any other index, including TwoPlayers,
            // opens the two-player page. Each click is tracked under the matching link name.
            switch (currentIndex)
            {
                case ((int)Product.FourPlayers):
                    windowManager().OpenIPhonePlusFourPlayerUrl();
                    ApiOfflineGames.TrackOGAdLinkClick(
                        ApiOfflineGames.OGAdLinkName.FourPlayers,
                        ApiOfflineGames.OGAdLinkLocation.HouseAdPopUpView,
                        ApiOfflineGames.OGAdLinkLocation.Games
                    );
                    break;
                default:
                    windowManager().OpenIPhonePlusTwoPlayerUrl();
                    ApiOfflineGames.TrackOGAdLinkClick(
                        ApiOfflineGames.OGAdLinkName.TwoPlayer,
                        ApiOfflineGames.OGAdLinkLocation.HouseAdPopUpView,
                        ApiOfflineGames.OGAdLinkLocation.Games
                    );
                    break;
            }
        }

        /// <summary>
        /// Random picks one of the promoted products.
        /// </summary>
        private int ProductEnumToInt(Product product)
        {
            // Range with int bounds excludes the upper bound, so with 2 entries this returns 0 or
            // 1.
            return product == Product.Random ? UnityEngine.Random.Range(0, crossPromoteGames.Length) : (int)product;
        }

        private VideoClip getVideoClip(Product product)
        {
            return videoClips[ProductEnumToInt(product)];
        }

        private VideoPlayer startVideo(Product product)
        {
            // Also finds an inactive VideoPlayer child; the player is only configured here, and
            // Open starts it.
            VideoPlayer player = GetComponentInChildren<VideoPlayer>(true);
            player.source = VideoSource.VideoClip;
            player.clip = getVideoClip(product);
            return player;
        }

        /// <summary>
        /// The popup opens the promoted apps' store pages itself.
        /// </summary>
        private HouseAdPopupView windowManager()
        {
            return this;
        }

        private void OpenIPhonePlusTwoPlayerUrl()
        {
            // The store URL is the shared prefix plus the app id stored at the product's index.
            Application.OpenURL(Shared.Dict.STORE_REVIEW_URL + storeAppIds[(int)Product.TwoPlayers]);
        }

        private void OpenIPhonePlusFourPlayerUrl()
        {
            Application.OpenURL(Shared.Dict.STORE_REVIEW_URL + storeAppIds[(int)Product.FourPlayers]);
        }
    }
}

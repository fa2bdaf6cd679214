/*
 * A loader screen for the offline games app, built as a set of overrides on ObvaLixLoaderView. It
 * registers the app's remote config as a singleton and starts the purchase store with the
 * remove-ads product before consent is asked. It then shows the terms popup and stores the answer
 * as the targeted-ads preference, shows the targeted-ads popup, and creates the tracking and ads
 * singletons. Finally it loads the Main scene and opens the games list.
 */
using System.Collections;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.FlowControl;
using CalveNor.OfflineGames.Loader.WelcomePopup;
using CalveNor.OfflineGames.Main;
using CalveNor.OfflineGames.Popups;
using CalveNor.OfflineGames.Trackings;
using CalveNor.Shared;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Models;
using CalveNor.Shared.Popups;
using CalveNor.Shared.Store;
using CalveNor.Shared.Views;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalveNor.OfflineGames.Loader
{
    internal class OfflineGamesLoaderView : ObvaLixLoaderView
    {
        /// <summary>
        /// The `as` cast gives null whenever the base singleton is not an OfflineGamesLoaderView.
        /// </summary>
        internal static new OfflineGamesLoaderView instance => ObvaLixLoaderView.instance as OfflineGamesLoaderView;

        [SerializeField] internal Camera baseCamera;
        [SerializeField] private DarkModeReapplierComponent darkModeReapplier;
        [SerializeField] private OfflineGamesLoaderViewGraphicToggler logoToggler;

        private protected override void RegisterSingletons(Container container)
        {
            base.RegisterSingletons(container);

            // The game-specific remote config joins the base registrations; its instance is itself
            // a cast of the shared remote config singleton.
            container.RegisterSingleton(OfflineGamesRemoteConfig.instance);
        }

        private protected override void ApplyLanguage()
        {
            base.ApplyLanguage();
        }

        private protected override IEnumerator InitializeBeforeConsentCo()
        {
            // The store starts with the app's products, so that a purchase and a restore can reach it.
            IapStore.instance.Initialize(new[] { new IapProduct { id = GameProducts.REMOVE_ADS } });
            yield break;
        }
        private protected override IEnumerator OpenAndWaitForConsentPopupCo()
        {
            // The terms popup opens in its age-above-16 state, and the coroutine ends only once
            // that popup has closed.
            var state = TermsPopupState.State.IsAgeAbove16;
            var twisterState = new TermsPopupState.TwisterState(state, OnTwisterConsentResponse);
            yield return TermsPopupView.OpenByTwisterAndWaitForClosedCo(twisterState);
        }

        /// <summary>
        /// The answer of the consent popup decides whether ads may be targeted.
        /// </summary>
        private void OnTwisterConsentResponse(bool accepted)
        {
            // The answer is saved straight away, so the targeted-ads choice persists even if the
            // app stops before loading ends.
            UserPreferences.SetBool(UserPreferences.PROP_TARGETED_ADS, accepted);
            UserPreferences.Save();
        }

        private protected override IEnumerator OpenAndWaitForTargetedAdsPopupCo()
        {
            yield return PopupManager.instance.OpenAndWaitForPopupCo<TargetedAdsPopupView>();
        }
        private protected override void InitializeTracking()
        {
            // Only the getter runs here, and its value is thrown away.
            _ = Tracking.instance;
        }

        private protected override void InitializeAdsManager()
        {
            // The ads manager makes itself on first use.
            _ = AdsManager.instance;
        }

        private protected override IEnumerator WaitForMainViewCo()
        {
            // The enum gives the scene name "Main".
            var sceneName = OfflineGamesSceneLoader.SceneName.Main.ToString();
            yield return OfflineGamesSceneLoader.instance.LoadSceneCo(sceneName);
        }

        private protected override void OnLoadCoComplete()
        {
            base.OnLoadCoComplete();
            // Loading is over: the menu shows.
            GamesListPopupView.instance.Open();
        }

        /// <summary>
        /// Always false here, so this loader never asks for ads to initialize in parallel.
        /// </summary>
        private protected override bool InitializeAdsInParallel()
        {
            return false;
        }

        #region Unity Editor
        /// <summary>
        /// Editor-only hook that has the dark-mode reapplier act on this view.
        /// </summary>
        public void ReapplyDarkModeSetting()
        {
            darkModeReapplier.Reapply(this);
        }
        #endregion
    }
}

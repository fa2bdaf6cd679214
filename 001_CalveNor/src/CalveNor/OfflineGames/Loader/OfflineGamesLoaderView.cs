using System.Collections;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Popups;
using CalveNor.Shared;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Models;
using CalveNor.Shared.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalveNor.OfflineGames.Loader
{
    /// <summary>
    /// Loader for the offline games that supplies their consent flow, tracking and main scene.
    /// </summary>
    internal class OfflineGamesLoaderView : ObvaLixLoaderView
    {
        /// <summary>
        /// Null when the base singleton is a different loader type.
        /// </summary>
        internal static new OfflineGamesLoaderView instance => ObvaLixLoaderView.instance as OfflineGamesLoaderView;

        [SerializeField] internal Camera baseCamera;
        [SerializeField] private DarkModeReapplierComponent darkModeReapplier;
        [SerializeField] private OfflineGamesLoaderViewGraphicToggler logoToggler;

        private protected override void RegisterSingletons(Container container)
        {
            base.RegisterSingletons(container);

            // Makes this game's remote config available to the container next to the base
            // singletons.
            container.RegisterSingleton(OfflineGamesRemoteConfig.instance);
        }

        private protected override void ApplyLanguage()
        {
            base.ApplyLanguage();
        }

        private protected override IEnumerator InitializeBeforeConsentCo()
        {
            yield break;
        }
        private protected override IEnumerator OpenAndWaitForConsentPopupCo()
        {
            // The consent popup always opens in the age-above-16 state.
            var state = TermsPopupState.State.IsAgeAbove16;
            var twisterState = new TermsPopupState.TwisterState(state, OnTwisterConsentResponse);
            yield return TermsPopupView.OpenByTwisterAndWaitForClosedCo(twisterState);
        }

        private protected override IEnumerator OpenAndWaitForTargetedAdsPopupCo()
        {
            yield return TargetedAdsDisclaimerPopupView.OpenByTwisterAndWaitForClosedCo();
        }
        private protected override void InitializeTracking()
        {
            base.InitializeTracking();
            // Reading the instance creates the tracker now, after base tracking has been set up.
            _ = Tracker.instance;
        }

        private protected override void InitializeAdsManager()
        {
            base.InitializeAdsManager();
        }

        private protected override IEnumerator WaitForMainViewCo()
        {
            var sceneName = OfflineGamesSceneLoader.SceneName.Main.ToString();
            // Loaded additively so the loader scene stays loaded alongside Main.
            yield return OfflineGamesSceneLoader.instance.LoadSceneCo(sceneName);
        }

        private protected override void OnLoadCoComplete()
        {
            base.OnLoadCoComplete();
        }

        /// <summary>
        /// Ads are initialised one after another, not in parallel with loading.
        /// </summary>
        private protected override bool InitializeAdsInParallel()
        {
            return false;
        }

        #region Unity Editor
        public void ReapplyDarkModeSetting()
        {
            darkModeReapplier.Reapply(DarkModeManager.isEnabled);
        }
        #endregion
    }
}

/*
 * Main settings popup. Awake loads music, haptics, the sliders and dark mode from their stores
 * once. Open decides which purchase and consent controls are visible. The handlers pass each
 * change to SettingsManager, OfflineGamesUser, SyviRexUserSettings, GoogleUmpManager or IapStore.
 * The dark mode handler is attached in Open and removed in CloseStarted. The togglers in
 * darkModeTogglers are reapplied when the popup opens and whenever dark mode changes.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Main;
using CalveNor.Shared.Models;
using CalveNor.Shared.Models.PluginProviders.Firebase.PrivacyOptions;
using CalveNor.Shared.ObvaLix;
using CalveNor.Shared.Store;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.OfflineGames.Popups
{
    class SettingsPopupView : Shared.ObvaLix.ObvaLixPopupView
    {
        [SerializeField, Header("Slider References")]
        private Slider _volumeSlider;

        [SerializeField]
        private ToggleButton musicToggle;

        [SerializeField]
        private Slider _renderSlider;
        [SerializeField]
        private Slider _fpsSlider;
        [SerializeField]
        private GameObject restorePurchasesButton;
        [SerializeField]
        private GameObject targetedAdsWrapper;
        [SerializeField]
        private GameObject umpButtonWrapper;
        [SerializeField]
        private ToggleButton targetedAdsToggle;
        [SerializeField]
        private ToggleButton hapticsToggle;
        [SerializeField]
        private ToggleButton darkModeToggle;
        [SerializeField]
        private List<DarkModeToggler> darkModeTogglers;
        [SerializeField]
        private GameObject resetConsentButton;

        internal override void Awake()
        {
            base.Awake();           
            
            // Loaded in Awake, so these values are read once per popup instance, not on every
            // Open.
            musicToggle.SetStatus(SettingsManager.Instance.musicEnabled, false, false);
            hapticsToggle.SetStatus(OfflineGamesUser.instance.hapticFeedbackEnabled, false, false);
            
            // The frame rate, volume and render scale sliders run over SettingsManager's steps,
            // from 0 (lowest) to 1 (highest).
            _fpsSlider.minValue = 0.00f;
            _fpsSlider.maxValue = 1.00f;
            _fpsSlider.value = SettingsManager.Instance.frameRateStep;

            _volumeSlider.minValue = 0;
            _volumeSlider.maxValue = 1;
            _volumeSlider.value = SettingsManager.Instance.volume;

            _renderSlider.minValue = 0.00f;
            _renderSlider.maxValue = 1.00f;
            // The render slider always starts at its top value and is not loaded from a saved
            // step.
            _renderSlider.value = 1.00f;

            // Set in Awake, before Open attaches darkModeToggleValueChanged, so this first value
            // never reaches that handler.
            darkModeToggle.value = SyviRexUserSettings.Instance.DarkModeEnabled;
        }

        internal override void CloseStarted()
        {
            base.CloseStarted();
            darkModeToggle.OnValueChanged -= darkModeToggleValueChanged;
        }

        internal override void Open() {
            // When the store is not initialized, both purchase-related controls are hidden.
            if (IapStore.instance.initialized == false) {
                targetedAdsWrapper.SetActive(false);
                restorePurchasesButton.SetActive(false);
            } else {
                // With ads removed, the targeted ads option and the restore button are both
                // hidden. Otherwise both show: purchased false with an initialized store makes
                // both expressions true.
                bool isIAPSubscribed = RemoveAds.instance.purchased;
                targetedAdsWrapper.SetActive(false == isIAPSubscribed);
                
                if (isIAPSubscribed) {
                    restorePurchasesButton.SetActive(false);
                } else {
                    bool isIAPConfigured = IapStore.instance.initialized;
                    restorePurchasesButton.SetActive(false == isIAPSubscribed && isIAPConfigured);
                }
            }

            // This check runs after the purchase block and wins over it. When showUMP is off, the
            // targeted ads option is hidden even if it was just shown.
            if(!AdsRemoteConfigSingleton.instance.showUMP)
            {
                umpButtonWrapper.SetActive(false);
                targetedAdsWrapper.SetActive(false);
            }
            else {
                // Granted and NotRequired both count as consent. Any other status starts the
                // toggle off.
                bool hasConsent = GoogleUmpManager.ConsentStatus == GoogleUmpManager.Status.Granted || GoogleUmpManager.ConsentStatus == GoogleUmpManager.Status.NotRequired;
                targetedAdsToggle.SetStatus(hasConsent, false);
                targetedAdsToggle.ActionOnToggle.AddListener(toggled => GoogleUmpManager.UserHasGrantedTargetedAds = toggled);
            }

            // Subscribed on every open and removed in CloseStarted, so each open listens once.
            darkModeToggle.OnValueChanged += darkModeToggleValueChanged;

            // The controls' visibility and the dark mode handler are set before base.Open, and the
            // togglers are applied after it.
            base.Open();

            // The texts and colours under the popup follow the dark mode setting.
            darkModeTogglers.ForEach(toggler => toggler.Apply());
        }
        
        public void OnVolumeUpdate(float volume) {
            SettingsManager.Instance.SetVolume(volume);
        }

        public void OnResolutionUpdated(float renderScaleStep)
        {
            SettingsManager.Instance.SetRenderScaleStep(renderScaleStep);
        }

        public void OnMaximumFPSUpdated(float fpsStep) {
            // The step is saved and applied as the target frame rate.
            SettingsManager.Instance.SetFrameRateStep(fpsStep);
        }

        
        /// <summary>
        /// Returns at once when the store is not initialized. If REMOVE_ADS is restored, the
        /// handler added here hides the targeted ads option; other products are ignored.
        /// </summary>
        public void RestorePurchases() {
            if (IapStore.instance.initialized == false) {
                return;
            }

            IapStore.instance.OnPurchase += (iapProduct, reason) => {
                if (iapProduct.id == GameProducts.REMOVE_ADS) {
                    targetedAdsWrapper.SetActive(false);
                }
            };
            IapStore.instance.RestorePurchases();
        }

        /// <summary>
        /// Clears the stored consent through GoogleUmpManager, then hides the reset button.
        /// </summary>
        public void ResetConsent()
        {
            GoogleUmpManager.Instance.ResetConsentInformation();
            resetConsentButton.SetActive(false);
        }
        
        public void ChangePrivacyOptions()
        {
            GoogleUmpManager.Instance.ShowPrivacyOptionForm();
        }

        private void darkModeToggleValueChanged(bool newValue) {
            // The setting is saved, then the popup's togglers switch to the new mode.
            SyviRexUserSettings.Instance.DarkModeEnabled = newValue;
            // Reapplied after the save, so the togglers read the new value.
            darkModeTogglers.ForEach(toggler => toggler.Apply());
        }

        public void OnMusicToggled(bool musicEnabled) {
            SettingsManager.Instance.SetMusicEnabled(musicEnabled);
        }

        public void OnHapticsToggled(bool hapticsEnabled) {
            // Saved right away, so the haptics choice is written without any later save step.
            OfflineGamesUser.instance.hapticFeedbackEnabled = hapticsEnabled;
            OfflineGamesUser.instance.Save();
        }
    }
}

using System;
using System.Collections.Generic;
using I2.Loc;
using CalveNor.SyviRex;
using CalveNor.OfflineGames.Audio;
using CalveNor.OfflineGames.WordNavigation;
using CalveNor.Shared.Haptics;
using CalveNor.Shared.ObvaLix;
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
            
            // The toggle shows music on, which is the inverse of the stored mute flag.
            musicToggle.SetStatus(!GeneralSettings.Manager.MusicMute, false, false);
            hapticsToggle.SetStatus(HapticService.HapticsAllowed.Value, false, false);
            
            _fpsSlider.minValue = 0.00f;
            // One slider step per entry in fpsVariations, so the maximum is the last index.
            _fpsSlider.maxValue = RenderManager.Instance.fpsVariations.Length - 1;
            // Maps the stored cap to a step: 30 or less is 0, up to 60 is 1, up to 120 is 2,
            // anything higher is 3. This assumes fpsVariations has at least four entries in that
            // order.
            if (GeneralSettings.Manager.MaximumFPS <= 30)
            {
                _fpsSlider.value = 0.00f;
            }
            else if (GeneralSettings.Manager.MaximumFPS <= 60)
            {
                _fpsSlider.value = 1.00f;
            }
            else if (GeneralSettings.Manager.MaximumFPS <= 120)
            {
                _fpsSlider.value = 2.00f;
            }
            else
            {
                _fpsSlider.value = 3.00f;
            }

            _volumeSlider.minValue = 0;
            _volumeSlider.maxValue = AudioService.Instance.maxUserVolume;
            // The setting is stored in decibels and the slider works in linear units, so it is
            // converted here and back in OnVolumeUpdate.
            _volumeSlider.value = AudioService.Instance.ConvertDecibelToLinear(GeneralSettings.Manager.MusicVolume);

            _renderSlider.minValue = 0.00f;
            _renderSlider.maxValue = RenderManager.Instance.renderVariations.Length - 1;
            // The render slider always starts at the last step and does not read the stored
            // RenderScale.
            _renderSlider.value = RenderManager.Instance.renderVariations.Length - 1;

            darkModeToggle.value = GeneralSettings.Manager.UseDarkMode;
            // Subscribed in Awake and removed in CloseStarted.
            darkModeToggle.OnValueChanged += darkModeToggleValueChanged;
        }

        internal override void CloseStarted()
        {
            base.CloseStarted();
            darkModeToggle.OnValueChanged -= darkModeToggleValueChanged;
        }

        internal override void Open() {
            // Without IAP configured, both the restore button and the targeted ads option are
            // hidden.
            if (IAPService.IsConfigured() == false) {
                targetedAdsWrapper.SetActive(false);
                restorePurchasesButton.SetActive(false);
            } else {
                bool isIAPSubscribed = IAPService.Instance.IsSubscribedTo(GameProducts.REMOVE_ADS);
                // Subscribers to remove-ads do not see the targeted ads option.
                targetedAdsWrapper.SetActive(false == isIAPSubscribed);
                
                if (isIAPSubscribed) {
                    restorePurchasesButton.SetActive(false);
                } else {
                    bool isIAPConfigured = IAPService.Instance.IsReady;
                    restorePurchasesButton.SetActive(false == isIAPSubscribed && isIAPConfigured);
                }
            }

            // When no consent form is available, the consent controls are hidden, overriding the
            // IAP choice made above.
            if(!RemoteConfigManager.Instance.GetRemoteFlagsGDPR().IsFormAvailable())
            {
                umpButtonWrapper.SetActive(false);
                targetedAdsWrapper.SetActive(false);
            }
            else {
                // Not required counts as consent, so the toggle shows as on in regions without a
                // consent requirement.
                bool hasConsent = GoogleUmpManager.ConsentStatus == GoogleUmpManager.Status.Granted || GoogleUmpManager.ConsentStatus == GoogleUmpManager.Status.NotRequired;
                targetedAdsToggle.SetStatus(hasConsent, false);
                // A listener is added on every open and never removed here, so repeated opens
                // stack listeners.
                targetedAdsToggle.ActionOnToggle.AddListener(toggled => GoogleUmpManager.UserHasGrantedTargetedAds = toggled);
            }

            // Visibility is settled before base.Open so the opening animation starts from the
            // final layout.
            base.Open();

            base.changeTextInWholeContainer(this._container, OpenAnimDuration, true);

            base.changeTextColours(this._container, OpenAnimDuration, true);

            dynamicReplacement.Init();
        }
        
        public void OnVolumeUpdate(float volume) {
            GeneralSettings.Manager.MusicVolume = AudioService.Instance.ConvertLinearToDecibel(volume);
        }

        public void OnResolutionUpdated(float renderScaleStep)
        {
            GeneralSettings.Manager.RenderScale = renderScaleStep;        
            RenderManager.Instance.UpdateRenderScale(renderScaleStep);
        }

        public void OnMaximumFPSUpdated(float fpsStep) {
            // The slider step is used as an index into fpsVariations; the same value is saved and
            // also applied as the target frame rate.
            GeneralSettings.Manager.MaximumFPS = (int)RenderManager.Instance.fpsVariations[(int)fpsStep];
            Application.targetFrameRate = (int)RenderManager.Instance.fpsVariations[(int) fpsStep];
        }

        
        public void RestorePurchases() {
            if (IAPService.IsConfigured() == false) {
                return;
            }

            IAPService.Instance.RestoreTransactions(productIds => {
                // Hides the targeted ads option once a restore returns the remove-ads product;
                // restore failures are ignored.
                if (productIds.Contains(GameProducts.REMOVE_ADS)) {
                    targetedAdsWrapper.SetActive(false);
                }
            }, () => {});
        }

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
            // The scene is switched to the new mode before the setting is saved.
            ScenesManager.Instance.SetDarkMode(newValue);
            GeneralSettings.Manager.UseDarkMode = newValue;
        }
    }
}

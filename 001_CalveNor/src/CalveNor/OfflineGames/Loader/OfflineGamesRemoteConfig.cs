/*
 * Adds two ad timing values to the shared remote config: the initial delay and the interval of
 * in-game interstitials. RetrieveValues takes the fetched values into the properties but copies
 * them into PlayerPrefs only when no stored key exists or the fetch mode is Default. Load restores
 * each value from PlayerPrefs only if its key exists, and Save writes both every time. The
 * PlayerPrefs keys are the same strings as the remote config keys.
 */
using CalveNor.Shared.Models;
using Firebase.RemoteConfig;
using UnityEngine;

namespace CalveNor.OfflineGames.Loader
{
    internal class OfflineGamesRemoteConfig : CalveNor.Shared.Models.RemoteConfigBase
    {
        public static OfflineGamesRemoteConfig instance => RemoteConfigBase.instance as OfflineGamesRemoteConfig;

        private const string ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY = "adsInGameInterstitialsInitialDelay";
        internal float adsInGameInterstitialsInitialDelay { get; private set; }

        private const string ADS_IN_GAME_INTERSTITIALS_INTERVAL = "adsInGameInterstitialsInterval";
        internal float adsInGameInterstitialsInterval { get; private set; }

        private const string AB_SETTINGS_SERVER_OVERRIDES = "abSettingsServerOverrides";
        /// <summary>
        /// Unlike the two timing values, this one has a public setter and is not loaded or saved
        /// here.
        /// </summary>
        internal string abSettingsServerOverrides { get; set; }

        private protected override void RetrieveValues()
        {
            base.RetrieveValues();

            Retrieve(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY, out float adsInGameInterstitialsInitialDelay);
            this.adsInGameInterstitialsInitialDelay = adsInGameInterstitialsInitialDelay;
            // On a first run the key is missing, so the value is stored. On later runs with a
            // non-Default fetch mode, PlayerPrefs keeps the earlier value while the property holds
            // the freshly fetched one.
            if (!PlayerPrefs.HasKey(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY)
                || RemoteConfigProvider.settings.fetchMode == FetchMode.Default)
            {
                PlayerPrefs.SetFloat(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY, adsInGameInterstitialsInitialDelay);
            }

            Retrieve(ADS_IN_GAME_INTERSTITIALS_INTERVAL, out float adsInGameInterstitialsInterval);
            this.adsInGameInterstitialsInterval = adsInGameInterstitialsInterval;
            if (!PlayerPrefs.HasKey(ADS_IN_GAME_INTERSTITIALS_INTERVAL)
                || RemoteConfigProvider.settings.fetchMode == FetchMode.Default)
            {
                PlayerPrefs.SetFloat(ADS_IN_GAME_INTERSTITIALS_INTERVAL, adsInGameInterstitialsInterval);
            }
        }

        internal override void Load()
        {
            base.Load();

            // A missing key leaves the property as it is: either the retrieved value or the float
            // default of 0.
            if (PlayerPrefs.HasKey(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY))
            {
                var adsInGameInterstitialsInitialDelay = PlayerPrefs.GetFloat(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY);
                this.adsInGameInterstitialsInitialDelay = adsInGameInterstitialsInitialDelay;
            }

            if (PlayerPrefs.HasKey(ADS_IN_GAME_INTERSTITIALS_INTERVAL))
            {
                var adsInGameInterstitialsInterval = PlayerPrefs.GetFloat(ADS_IN_GAME_INTERSTITIALS_INTERVAL);
                this.adsInGameInterstitialsInterval = adsInGameInterstitialsInterval;
            }
        }

        internal override void Save()
        {
            base.Save();

            // Both values are written every time, with no key or fetch-mode check.
            PlayerPrefs.SetFloat(ADS_IN_GAME_INTERSTITIALS_INITIAL_DELAY, adsInGameInterstitialsInitialDelay);
            PlayerPrefs.SetFloat(ADS_IN_GAME_INTERSTITIALS_INTERVAL, adsInGameInterstitialsInterval);
        }
        #region AB test settings
        private void ApplyInitialDelay(ConfigValue configValue)
        {
            adsInGameInterstitialsInitialDelay = (float)configValue.DoubleValue;
        }

        private void ApplyInterval(ConfigValue configValue)
        {
            adsInGameInterstitialsInterval = (float)configValue.DoubleValue;
        }

        private void ApplyServerOverrides(ConfigValue configValue)
        {
        }
        #endregion AB test settings
    }
}

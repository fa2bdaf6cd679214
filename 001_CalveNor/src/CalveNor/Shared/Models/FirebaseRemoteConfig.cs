/*
 * Loads app settings from Firebase Remote Config through a chain of states, then copies each
 * setting into typed properties, and keeps a separate purchase flag in PlayerPrefs. Initialize
 * registers one handler per state. The chain runs: wait for Firebase, set defaults, ensure init,
 * fetch, activate, read values, and finally replay queued user properties. Each asynchronous step
 * advances the state machine from its task continuation. SetUserProperty queues calls until the
 * Initialized state is reached. RemoveAds is a lazily created singleton that reads its flag from
 * PlayerPrefs on creation and writes it only in Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;

namespace CalveNor.Shared.Models
{
    internal class RemoteConfigBase : ModelBase
    {
        /// <summary>
        /// The remote config last initialized.
        /// </summary>
        internal static RemoteConfigBase instance { get; private set; }

        // preferences
        private const string ADS_BANNERS_INTERVAL_PREF = "adsBannersInterval";
        private const string ADS_INTERSTITIALS_INTERVAL_PREF = "adsInterstitialsInterval";
        private const string ADS_MIN_FREE_RAM_PREF = "adsMinFreeRam";
        private const string EXPIRED_VERSIONS_PREF = "expiredVersions";
        private const string FEEDBACK_FORM_URL_PREF = "feedbackFormUrl";
        private const string PING_URL_PREF = "pingUrl";
        private const string SHOW_UMP_PREF = "showUMP";
        private const string TEST_GROUP_PREF = "testGroup";
        private const string TRACKINGS_LOGSTASH_SAMPLING_PREF = "trackingsLogstashSampling";

        // ads
        internal int adsBannersInterval { get; private set; }
        internal int adsInterstitialsInterval { get; private set; }
        internal int adsMinFreeRam { get; private set; }

        // appVersion
        internal string expiredVersions { get; private set; }

        /// <summary>
        /// The setting is split on single spaces and compared exactly with Application.version;
        /// with "1.2.0 1.3.1" and version "1.3.1" this is true, but version "1.3" matches nothing.
        /// </summary>
        internal bool isAppVersionExpired
        {
            get
            {
                if (string.IsNullOrEmpty(expiredVersions))
                {
                    return false;
                }

                return expiredVersions.Split(' ').Contains(Application.version);
            }
        }

        // misc
        internal string pingUrl { get; private set; }
        internal string feedbackFormUrl { get; private set; }
        internal bool showUMP { get; private set; }
        internal string testGroup { get; private set; }
        internal int trackingsLogstashSampling { get; private set; }

        // ads agreements: no setting asks for them
        internal bool ApplovinAgreementNeeded { get; private set; }
        internal bool YandexrtbAgreementNeeded { get; private set; }

        /// <summary>
        /// Both flags read stateMachine, which Initialize creates, so Initialize (or Load) must run
        /// before they are used.
        /// </summary>
        internal bool initialized { get { return stateMachine.IsIn(State.Initialized); } }
        internal bool retryingInitialize { get { return stateMachine.IsIn(State.FetchRetry); } }

        /// <summary>
        /// Read on every access rather than cached in a field.
        /// </summary>
        private protected FirebaseRemoteConfig firebaseRemoteConfig { get { return FirebaseRemoteConfig.DefaultInstance; } }

        internal StateMachine<State> stateMachine;
        private DateTime? initializeStartedAt;
        /// <summary>
        /// Counted in whole seconds by TrackInitializationDelay.
        /// </summary>
        private float initializationDelay;
        /// <summary>
        /// Pending user properties keyed by name; null whenever nothing is queued.
        /// </summary>
        Dictionary<string, string> setUserProperties;

        // state machine callbacks
        private protected virtual void RetrieveValues()
        {
            GetConfigValue(ADS_BANNERS_INTERVAL_PREF, AdsBannersIntervalRetrieved);
            GetConfigValue(ADS_INTERSTITIALS_INTERVAL_PREF, AdsInterstitialsIntervalRetrieved);
            GetConfigValue(ADS_MIN_FREE_RAM_PREF, AdsMinFreeRamRetrieved);
            GetConfigValue(EXPIRED_VERSIONS_PREF, ExpiredVersionsRetrieved);
            GetConfigValue(PING_URL_PREF, PingUrlRetrieved);
            GetConfigValue(FEEDBACK_FORM_URL_PREF, value => feedbackFormUrl = value.StringValue);
            GetConfigValue(SHOW_UMP_PREF, ShowUMPRetrieved);
            GetConfigValue(TEST_GROUP_PREF, TestGroupRetrieved);
            GetConfigValue(TRACKINGS_LOGSTASH_SAMPLING_PREF, TrackingsLogstashSamplingRetrieved);
        }

        // remote config public methods

        internal void Initialize()
        {
            instance = this;

            // The machine starts in WaitForFirebase, and every later state is reached from a
            // callback or continuation below.
            stateMachine = new StateMachine<State>(State.WaitForFirebase);
            stateMachine.On(State.WaitForFirebase, () =>
            {
                Firebase.FirebaseManager.instance.onFirebaseReady += OnFirebaseReady;
            });

            stateMachine.Once(State.SetDefaults, () =>
            {
                // These values apply until fetched values are activated.
                IDictionary<string, object> defaults = new Dictionary<string, object>
                {
                    { ADS_BANNERS_INTERVAL_PREF, 30 },
                    { ADS_INTERSTITIALS_INTERVAL_PREF, 30 },
                    { ADS_MIN_FREE_RAM_PREF, 392 },
                    { EXPIRED_VERSIONS_PREF, "" },
                    { PING_URL_PREF, "" },
                    { FEEDBACK_FORM_URL_PREF, "" },
                    { SHOW_UMP_PREF, false },
                    { TEST_GROUP_PREF, "" },
                    { TRACKINGS_LOGSTASH_SAMPLING_PREF, 10 }
                };

                // The continuation ignores the task's outcome, so the chain moves to EnsureInit
                // even if setting defaults failed.
                firebaseRemoteConfig.SetDefaultsAsync(defaults).ContinueWith(task =>
                {
                    stateMachine.ChangeState(State.EnsureInit);
                });
            });

            stateMachine.Once(State.EnsureInit, () =>
            {
                firebaseRemoteConfig.EnsureInitializedAsync().ContinueWith(task =>
                {
                    // A faulted or canceled init moves to Failed, which has no handler here, so
                    // the chain stops and initialized stays false.
                    if (task.IsFaulted || task.IsCanceled)
                    {
                        stateMachine.ChangeState(State.Failed);
                    }
                    else
                    {
                        stateMachine.ChangeState(State.Fetch);
                    }
                });
            });

            stateMachine.Once(State.Fetch, Fetch);

            stateMachine.Once(State.FetchRetry, FetchRetry);

            stateMachine.Once(State.CheckFetchResult, CheckFetchResult);

            // Values are read and the log is sent before Initialized, so initialized only turns
            // true once the properties are filled.
            stateMachine.Once(State.RetrieveValues, () =>
            {
                RetrieveValues();

                IACEventManager.instance.SendRemoteConfigLog();
                stateMachine.ChangeState(State.Initialized);
            });

            stateMachine.Once(State.Initialized, () =>
            {
                // set user properties
                // NOTE: we need to set the user property after initializing the remote config or the IAC won't notice the difference
                if (setUserProperties != null)
                {
                    // The queue is detached before replaying, so any call that queues again starts
                    // a fresh dictionary instead of changing the one being enumerated.
                    var pending = setUserProperties;
                    setUserProperties = null;

                    foreach (var pair in pending)
                    {
                        SetUserProperty(pair.Key, pair.Value);
                    }
                }
            });
        }

        private void OnFirebaseReady(bool success)
        {
            // Unsubscribing first means a later readiness event cannot restart the chain.
            Firebase.FirebaseManager.instance.onFirebaseReady -= OnFirebaseReady;
            switch (success)
            {
                case true:
                    stateMachine.ChangeState(State.SetDefaults);
                    break;

                default:
                    stateMachine.ChangeState(State.Failed);
                    break;
            }
        }

        internal void SetUserProperty(string key, string value)
        {
            // Before initialization, later calls overwrite earlier ones for the same key: setting
            // "a" to "1" then "2" replays only "2".
            if (!initialized)
            {
                if (setUserProperties == null)
                {
                    setUserProperties = new Dictionary<string, string>();
                }

                setUserProperties[key] = value;
                return;
            }

            FirebaseAnalytics.SetUserProperty(key, value);
        }

        // states

        private void Fetch()
        {
            // A zero cache expiration asks for a fresh fetch. Task.IsCompleted is also true for
            // faulted or canceled tasks, so a failed fetch still goes on to activation.
            firebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task => {
                if (task.IsCompleted)
                {
                    stateMachine.ChangeState(State.CheckFetchResult);
                }
            });
        }

        private void FetchRetry()
        {
            firebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task => {
                if (task.IsCompleted)
                {
                    stateMachine.ChangeState(State.CheckFetchResult);
                }
            });
        }

        private void CheckFetchResult()
        {
            // Activation makes fetched values visible in AllValues. Because IsCompleted covers
            // faults too, values are read even if activation failed.
            firebaseRemoteConfig.ActivateAsync().ContinueWith(task =>
            {
                if (task.IsCompleted)
                {
                    stateMachine.ChangeState(State.RetrieveValues);
                }
            });
        }

        /// <summary>
        /// Ends when initialization completes or when the frame time passed reaches timeout
        /// seconds, without saying which happened. At 60 fps, a timeout of 2 lasts about 120
        /// frames.
        /// </summary>
        internal IEnumerator WaitForInitializedCo(float timeout)
        {
            while (!initialized && timeout > 0)
            {
                timeout -= Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Counts in whole-second steps. If init finishes 2.5 s in, the third one-second wait ends
        /// first and the delay reads 3.
        /// </summary>
        internal IEnumerator TrackInitializationDelay()
        {
            initializationDelay = 0f;

            while (initialized == false)
            {
                yield return new WaitForSeconds(1);
                initializationDelay += 1f;
            }
        }

        // config values

        private protected void GetConfigValue(string key, Action<ConfigValue> successCallback)
        {
            if (!firebaseRemoteConfig.AllValues.ContainsKey(key))
            {
                Debug.LogError("firebaseRemoteConfig does not contain key: " + key);
                return;
            }
            try
            {
                ConfigValue value = firebaseRemoteConfig.AllValues[key];
                successCallback(value);
            }
            catch (Exception ex)
            {
                Debug.LogError("Error retrieving remote config '" + key + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Reads a number setting; a missing key leaves 0.
        /// </summary>
        private protected void Retrieve(string key, out float value)
        {
            // The lambda runs synchronously inside GetConfigValue, so retrieved is set before it
            // is copied out; on any error it stays 0.
            float retrieved = 0f;
            GetConfigValue(key, configValue => retrieved = (float)configValue.DoubleValue);
            value = retrieved;
        }

        void AdsBannersIntervalRetrieved(ConfigValue value)
        {
            // In the default unchecked context, casting a long outside the int range keeps only
            // its low 32 bits.
            int interval = (int)value.LongValue;
            adsBannersInterval = interval;
        }
        void AdsInterstitialsIntervalRetrieved(ConfigValue value)
        {
            int interval = (int)value.LongValue;
            adsInterstitialsInterval = interval;
        }
        void AdsMinFreeRamRetrieved(ConfigValue value)
        {
            int ram = (int)value.LongValue;
            adsMinFreeRam = ram;
        }
        void ExpiredVersionsRetrieved(ConfigValue value)
        {
            string versions = value.StringValue;
            expiredVersions = versions;
        }
        void PingUrlRetrieved(ConfigValue value)
        {
            string url = value.StringValue;
            pingUrl = url;
        }
        void ShowUMPRetrieved(ConfigValue value)
        {
            bool show = value.BooleanValue;
            showUMP = show;
        }
        void TestGroupRetrieved(ConfigValue value)
        {
            string group = value.StringValue;
            testGroup = group;
        }
        void TrackingsLogstashSamplingRetrieved(ConfigValue value)
        {
            int sampling = (int)value.LongValue;
            trackingsLogstashSampling = sampling;
        }

        /// <summary>
        /// Loading starts the whole remote chain; Save has nothing to store because the values come
        /// from the server.
        /// </summary>
        internal override void Load()
        {
            Initialize();
        }

        internal override void Save()
        {

        }

        internal enum State
        {
            Blank,
            WaitForFirebase,
            SetDefaults,
            EnsureInit,
            Fetch,
            FetchRetry,
            CheckFetchResult,
            Activate,
            RetrieveValues,
            Initialized,
            Failed
        }
    }

    internal class RemoveAds : ModelBase
    {
        // preferences
        const string PURCHASED_PREF = "purchased";

        // public getter
        internal static RemoveAds instance
        {
            get
            {
                // Created and loaded on first access, so the flag is read from PlayerPrefs before
                // any caller sees it.
                if (_instance == null)
                {
                    _instance = new RemoveAds();
                    _instance.Load();
                }

                return _instance;
            }
        }
        private protected override string storageName { get { return GetType().Name; } }

        internal bool purchased;

        // preferences

        internal override void Load()
        {
            // A missing key defaults to 0, and any stored value other than 1 reads as false.
            purchased = PlayerPrefs.GetInt(PURCHASED_PREF, 0) == 1;
        }

        internal override void Save()
        {
            PlayerPrefs.SetInt(PURCHASED_PREF, purchased ? 1 : 0);
        }

        // interface

        internal void Purchase()
        {
            // Only the field changes here; the flag persists only when Save is called.
            purchased = true;
        }

        // singleton
        static RemoveAds _instance;
    }
}

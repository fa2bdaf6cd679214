/*
 * Relays app events (ad lifecycle, purchases, consent, sessions, pauses, ratings, shares,
 * notification clicks and toasts) from callers to whichever trackers have subscribed. Initialize
 * builds the shared instance, then constructs each tracker type, whose own Initialize is called
 * right away. Callers reach the Track methods through instance, and each method raises one static
 * event synchronously, so subscribers run on the caller's thread in subscription order. Code that
 * may run before setup finishes can wait on WaitForInitializedCo and then check initialized.
 */
using System;
using System.Collections.Generic;
using CalveNor.Shared.Store;
using UnityEngine;

namespace CalveNor.Shared.Trackings
{
    internal class SharedTracking : TrackingBase
    {
        private static SharedTracking _instance;

        internal static SharedTracking instance { get { return _instance; } }
        internal static bool initialized { get; private set; }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no trackers attached does
        /// nothing instead of throwing.
        /// </summary>
        internal static event Action<string, string, string, string> OnAdFailedToLoad = delegate { };
        internal static event Action<string, string, string, string> OnAdFailedToShow = delegate { };
        internal static event Action<string, string, string> OnAdImpression = delegate { };
        internal static event Action<string, string, string, float, float> OnAdLoaded = delegate { };
        internal static event Action<string, string, string> OnAdNotReady = delegate { };
        internal static event Action<string, string, string, float> OnAdOpenDelay = delegate { };
        internal static event Action<string, string, string> OnAdRequest = delegate { };
        internal static event Action<bool> OnApplicationPause = delegate { };
        internal static event Action<string, int> OnFirebaseInstallState = delegate { };
        internal static event Action<string> OnNotificationClick = delegate { };
        internal static event Action<IapProduct, string, string, string, string> OnTrackPurchase = delegate { };
        internal static event Action<int> OnRating = delegate { };
        internal static event Action<float> OnRemoteConfigDelay = delegate { };
        internal static event Action<bool> OnStartConsent = delegate { };
        internal static event Action OnStartSession = delegate { };
        internal static event Action OnShare = delegate { };
        internal static event Action<bool> OnTargetedAdsOnInstall = delegate { };
        internal static event Action<string, string, int> OnToastShow = delegate { };

        /// <summary>
        /// Creates the hub and one tracker of each given ITracking type, which subscribes itself
        /// to the events above.
        /// </summary>
        internal static void Initialize(IEnumerable<Type> trackingTypes)
        {
            // Assigned before any tracker is constructed, so a tracker's Initialize can already
            // reach instance; calling Initialize again replaces it.
            _instance = new SharedTracking();
            // Passing true lets Activator use a non-public parameterless constructor; a type that
            // does not implement ITracking fails the cast with InvalidCastException, and any
            // exception here leaves initialized false.
            foreach (Type trackingType in trackingTypes)
            {
                ((ITracking)Activator.CreateInstance(trackingType, true)).Initialize();
            }
            // Set only after every tracker has been built and initialized, so waiters resume once
            // all of them had the chance to attach handlers.
            initialized = true;
        }

        /// <summary>
        /// Coroutine that yields one frame at a time until initialized is true or the timeout in
        /// seconds runs out; it ends the same way in both cases, so the caller must read
        /// initialized afterwards. Unscaled delta time keeps the countdown running while
        /// Time.timeScale is zero; with timeout 2 at 60 frames per second it gives up after about
        /// 120 frames, and a timeout of zero or less ends at once.
        /// </summary>
        internal static System.Collections.IEnumerator WaitForInitializedCo(float timeout)
        {
            while (!initialized && timeout > 0f)
            {
                timeout -= Time.unscaledDeltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// This and the Track methods below forward their arguments unchanged to the matching
        /// event; a handler that throws stops the handlers after it and the exception reaches the
        /// caller.
        /// </summary>
        internal void TrackAdRequest(string network, string adType, string placement)
        {
            OnAdRequest?.Invoke(network, adType, placement);
        }

        /// <summary>
        /// timeSinceStartup and loadDuration are passed through exactly as given, with no unit
        /// conversion here.
        /// </summary>
        internal void TrackAdLoaded(string network, string adType, string placement, float timeSinceStartup, float loadDuration)
        {
            OnAdLoaded?.Invoke(network, adType, placement, timeSinceStartup, loadDuration);
        }

        internal void TrackAdNotReady(string network, string adType, string placement)
        {
            OnAdNotReady?.Invoke(network, adType, placement);
        }

        internal void TrackAdOpenDelay(string network, string adType, string placement, float delay)
        {
            OnAdOpenDelay?.Invoke(network, adType, placement, delay);
        }

        internal void TrackAdImpression(string network, string adType, string placement)
        {
            OnAdImpression?.Invoke(network, adType, placement);
        }

        internal void TrackAdFailedToLoad(string network, string adType, string placement, string error)
        {
            OnAdFailedToLoad?.Invoke(network, adType, placement, error);
        }

        internal void TrackAdFailedToShow(string network, string adType, string placement, string error)
        {
            OnAdFailedToShow?.Invoke(network, adType, placement, error);
        }

        internal void TrackApplicationPause(bool pause)
        {
            OnApplicationPause?.Invoke(pause);
        }

        internal void TrackFirebaseInstallState(string state, int initializeCount)
        {
            OnFirebaseInstallState?.Invoke(state, initializeCount);
        }

        internal void TrackNotificationClick(string key)
        {
            OnNotificationClick?.Invoke(key);
        }

        /// <summary>
        /// Receipt, signature and transaction id reach every purchase subscriber as the caller
        /// supplied them.
        /// </summary>
        internal void TrackPurchase(IapProduct iapProduct, string reason, string receipt, string signature, string transactionId)
        {
            OnTrackPurchase?.Invoke(iapProduct, reason, receipt, signature, transactionId);
        }

        internal void TrackRating(int stars)
        {
            OnRating?.Invoke(stars);
        }

        internal void TrackRemoteConfigDelay(float delay)
        {
            OnRemoteConfigDelay?.Invoke(delay);
        }

        internal void TrackStartConsent(bool attAuthorized)
        {
            OnStartConsent?.Invoke(attAuthorized);
        }

        internal void TrackStartSession()
        {
            OnStartSession?.Invoke();
        }

        internal void TrackShare()
        {
            OnShare?.Invoke();
        }

        internal void TrackTargetedAdsOnInstall(bool targetedAds)
        {
            OnTargetedAdsOnInstall?.Invoke(targetedAds);
        }

        internal void TrackToastShow(string gameId, string toastKey, int totalShows)
        {
            OnToastShow?.Invoke(gameId, toastKey, totalShows);
        }
    }
}

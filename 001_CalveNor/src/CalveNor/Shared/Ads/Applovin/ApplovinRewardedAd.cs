/*
 * Drives MAX rewarded ads through one state field inherited from the base class, pairing each
 * load, show or not-ready event with a log record. LoadAd relies on base.LoadAd to set
 * logData.adPlacementId, requests the ad from the SDK and stamps the start time. The SDK's loaded
 * or load-failed event then fires the pending Callbacks once and sets Loaded or None. Show begins
 * a new record and asks the SDK to display the ad. The displayed event marks the ad Shown, and the
 * hidden or failed-display event puts it back to None. Handlers ignore ad unit ids that map to no
 * placement, and the single state means one rewarded ad at a time across all placements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Ads.Applovin
{
    internal class ApplovinRewardedAd : ApplovinAdBase, IRewardedAd
    {
        /// <summary>
        /// Static placement-to-ad-unit map, also searched backwards in GetPlacement; it has to be
        /// assigned elsewhere before use, since it starts null.
        /// </summary>
        internal static Dictionary<string, string> adUnitsByPlacement;

        public bool showing => state == State.Shown;

        /// <summary>
        /// Puts state back to None so a later load is allowed; the error and the network response
        /// are added to the record opened by Show.
        /// </summary>
        private void OnRewardedAdFailedToDisplayEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo,
            MaxSdkBase.AdInfo adInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            state = State.None;
            LogData.ErrorMessageAdded(errorInfo.Message);
            logData.errorCode = errorInfo.Code.ToString();
            LogData.NetworkResponseReceived(adInfo.NetworkName, declaredRevenue: (decimal)adInfo.Revenue);
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
        }

        private void OnRewardedHiddenEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            // The hide goes onto a newly created record rather than the show's record, and state
            // becomes None so WillLoadAd accepts the next load.
            LogData = ApplovinAds.CreateLogData();
            state = State.None;
            LogData.NetworkResponseReceived(adInfo.NetworkName, declaredRevenue: (decimal)adInfo.Revenue);
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
        }

        private void OnRewardedClickedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            LogData.NetworkResponseReceived(adInfo.NetworkName, declaredRevenue: (decimal)adInfo.Revenue);
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
        }

        /// <summary>
        /// Shown makes showing true, which blocks Show, IsReady and WillLoadAd until hidden or
        /// failed display.
        /// </summary>
        private void OnRewardedDisplayedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            state = State.Shown;
            LogData.NetworkResponseReceived(adInfo.NetworkName, declaredRevenue: (decimal)adInfo.Revenue);
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
        }

        private void OnRewardedLoadFailedEvent(string adUnitId, MaxSdkBase.ErrorInfo errorInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            // A failure that arrives outside an active load is ignored, protecting Callbacks that
            // were already cleared.
            if (state != State.Loading)
            {
                return;
            }
            // A null errorInfo or empty message falls back to "No error message.", and errorCode
            // is set to null rather than throwing.
            string errorMessage = errorInfo == null ? null : errorInfo.Message;
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "No error message.";
            }
            LogData.ErrorMessageAdded(errorMessage);
            logData.errorCode = errorInfo?.Code.ToString();
            LogData.loadFinishAt = ApplovinAds.applovinImplementation.utcNow.Invoke();
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
            LogData.Complete();
            Callbacks.Fire(false,
                $"Couldn't load Applovin rewarded ad unit for placement '{placement}', Error: '{errorMessage}'.");
            // Nulling after the fire means a duplicate event cannot re-run the caller's callbacks;
            // state None allows a retry.
            Callbacks = null;
            state = State.None;
        }

        private void OnRewardedLoadedEvent(string adUnitId, MaxSdkBase.AdInfo adInfo)
        {
            var placement = GetPlacement(adUnitId);
            if (placement == null)
            {
                return;
            }
            // When the last entry was a not-ready record, that record is left untouched, but the
            // state and callbacks are still updated for the load in progress.
            if (logData.noFill)
            {
                state = State.Loaded;
                Callbacks.Fire(true, "Loaded.");
                Callbacks = null;
                return;
            }
            // No Loading check is made before this, so any loaded event for a mapped ad unit sets
            // Loaded and fires Callbacks.
            state = State.Loaded;
            LogData.loadFinishAt = ApplovinAds.applovinImplementation.utcNow.Invoke();
            LogData.NetworkResponseReceived(adInfo.NetworkName, declaredRevenue: (decimal)adInfo.Revenue);
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
            LogData.Complete();
            Callbacks.Fire(true, "Loaded.");
            Callbacks = null;
        }

        /// <summary>
        /// Here the callback is only used to report that an ad is already showing; success and
        /// failure otherwise surface through the SDK events.
        /// </summary>
        public void Show(string placement, Action<bool, string> callback)
        {
            if (showing)
            {
                Debug.LogError("Applovin rewarded ad is already showing");
                callback(false, "Applovin rewarded ad is already showing");
                return;
            }
            // The lookup comes first, so an unknown placement throws before the current log record
            // is replaced.
            string adUnitId = GetAdUnitId(placement);
            LogData = ApplovinAds.CreateLogData();
            LogData.adPlacementId = placement;
            MaxSdk.ShowRewardedAd(adUnitId);
        }

        private string GetAdUnitId(string placement)
        {
            if (adUnitsByPlacement.TryGetValue(placement, out var adUnit) == false)
            {
                throw new Exception(string.Format("Ad unit id can't be found for '{0}'", placement));
            }
            return adUnit;
        }

        /// <summary>
        /// Only None, or any state besides Shown, Loaded and Loading, lets a load proceed; each
        /// refusal is logged as an error.
        /// </summary>
        public override bool WillLoadAd()
        {
            if (state == State.Shown)
            {
                Debug.LogError("Applovin rewarded ad doesn't load ad since ad is shown");
                return false;
            }
            if (state == State.Loaded)
            {
                Debug.LogError("Applovin rewarded ad doesn't load ad since ad is loaded already");
                return false;
            }
            if (state == State.Loading)
            {
                Debug.LogError("Applovin rewarded ad doesn't load ad since ad is loading already");
                return false;
            }
            return true;
        }

        public override string LoadAd()
        {
            string errorMessage = base.LoadAd();
            if (errorMessage != null)
            {
                return errorMessage;
            }
            // A placement from base.LoadAd that is missing from the map makes this indexer throw.
            string adUnit = adUnitsByPlacement[logData.adPlacementId];
            MaxSdk.LoadRewardedAd(adUnit);
            // The start timestamp is read after the SDK request, from the value handed out by
            // RetrieveTimeReseter.Take and disposed at the end of the block.
            using (var utcNow = RetrieveTimeReseter.Take(ApplovinAds.applovinImplementation.utcNow))
            {
                logData.loadStartAt = utcNow.value.Invoke();
            }
            return null;
        }

        private protected override void DestroyAd(string placement)
        {
        }

        /// <summary>
        /// While an ad is shown this returns false without asking the SDK; an unmapped placement
        /// throws.
        /// </summary>
        public bool IsReady(string placement)
        {
            if (state == State.Shown)
            {
                return false;
            }
            string adUnitId = GetAdUnitId(placement);
            bool ready = MaxSdk.IsRewardedAdReady(adUnitId);
            return ready;
        }

        private protected override string GetPlacement(string adUnityId)
        {
            // A null result tells each handler that the event belongs to an ad unit this class
            // does not manage.
            return adUnitsByPlacement.TryGetKey(adUnityId, out string placement) == false ? null : placement;
        }

        /// <summary>
        /// Logs a finished noFill record for the placement without changing state, Callbacks or the
        /// SDK; while it is the current record, OnRewardedLoadedEvent skips its own logging.
        /// </summary>
        public void TrackNotReady(string placement)
        {
            logData = ApplovinAds.CreateLogData();
            logData.noFill = true;
            logData.adPlacementId = placement;
            using (var utcNow = RetrieveTimeReseter.Take(ApplovinAds.applovinImplementation.utcNow))
            {
                logData.loadStartAt = utcNow.value.Invoke();
            }
            LogData.FillNativeData(network: ApplovinAds.NetworkName, adType: logData.adType, natural: 0
                , placement: logData.adPlacementId, sdk: ApplovinAds.SdkVersion);
            LogData.Complete();
        }
    }
}

/*
 * Creates one bottom-center MAX banner per configured placement once the SDK is ready, and reports
 * each banner's height to listeners registered per placement. Initialize either runs the readiness
 * step at once or queues it on the implementation's initializer list. That step registers a
 * per-frame Poll and builds an AdHolder for every entry in adUnitsByPlacement. Show and Hide
 * toggle a holder's active flag and push a height straight away. Poll pushes a height only when it
 * changed. The holder map is static and stays empty until the readiness step runs, so every
 * placement call throws before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Ads.Applovin
{
    internal class ApplovinBanner : IBanner
    {
        /// <summary>
        /// Read only in CreateBanners, so it must be set before the readiness step runs; setting it
        /// later does not recolor banners that already exist.
        /// </summary>
        internal static Color backgroundColor;
        internal static Dictionary<string, string> adUnitsByPlacement = new Dictionary<string, string>();
        /// <summary>
        /// Static, so every instance shares these holders; filled only by CreateBanners.
        /// </summary>
        private static Dictionary<string, AdHolder> adHoldersByPlacement = new Dictionary<string, AdHolder>();

        /// <summary>
        /// Per instance, unlike the holder map, so it only stops the same instance from setting up
        /// twice.
        /// </summary>
        private bool bannersCreated;

        public bool blocksLoading => false;

        /// <summary>
        /// When the SDK is not initialized and sdkKey is null or empty, neither branch runs and
        /// this instance never creates banners.
        /// </summary>
        public void Initialize()
        {
            if (MaxSdk.IsInitialized())
            {
                OnApplovinReady();
            }
            else if (string.IsNullOrEmpty(ApplovinAds.applovinImplementation.sdkKey) == false)
            {
                ApplovinAds.applovinImplementation.initializer.Add(OnApplovinReady);
            }
        }

        private void OnApplovinReady()
        {
            // OnApplovinReady can be reached both directly and through the initializer list if
            // Initialize is called more than once; the flag keeps polling registration and banner
            // creation to a single run.
            if (bannersCreated)
            {
                return;
            }
            bannersCreated = true;
            InternalNativeClient.Instance().EveryFrame(Poll);
            CreateBanners();
        }

        private void Poll()
        {
            foreach (var (_, adHolder) in adHoldersByPlacement)
            {
                adHolder.FireHeightIfChanged();
            }
        }

        private void CreateBanners()
        {
            foreach (var (placement, adUnitId) in adUnitsByPlacement)
            {
                // Banners are created hidden here; nothing appears on screen until Show is called
                // for the placement.
                MaxSdk.CreateBanner(adUnitId, MaxSdkBase.BannerPosition.BottomCenter);
                MaxSdk.SetBannerBackgroundColor(adUnitId, backgroundColor);
                var adHolder = new AdHolder();
                adHolder.adUnitId = adUnitId;
                // A placement listed twice cannot occur, because the keys come from a dictionary;
                // two placements sharing one ad unit id get separate holders for the same banner.
                adHoldersByPlacement[placement] = adHolder;
                MaxSdk.SetBannerExtraParameter(adUnitId, "adaptive_banner", "true");
            }
        }

        public void Show(string placement)
        {
            var adHolder = GetAdHolder(placement);
            adHolder.active = true;
            MaxSdk.ShowBanner(adHolder.adUnitId);
            // FireHeight notifies listeners even when the value is unchanged, so a freshly shown
            // banner reports its height at once instead of waiting for Poll.
            adHolder.FireHeight();
        }

        public void Hide(string placement)
        {
            var adHolder = GetAdHolder(placement);
            adHolder.active = false;
            MaxSdk.HideBanner(adHolder.adUnitId);
            // Because active is now false, listeners receive 0 here.
            adHolder.FireHeight();
        }

        public bool IsActive(string placement) => GetAdHolder(placement).active;

        public void AddHeightListener(string placement, Action<float> listener)
        {
            GetAdHolder(placement).heightListeners += listener;
        }

        public void RemoveHeightListener(string placement, Action<float> listener)
        {
            GetAdHolder(placement).heightListeners -= listener;
        }

        /// <summary>
        /// Throws both for an unknown placement and for any placement before CreateBanners has run.
        /// </summary>
        private AdHolder GetAdHolder(string placement)
        {
            if (adHoldersByPlacement.TryGetValue(placement, out var adHolder) == false)
            {
                throw new Exception($"No banner placed on placement '{placement}'");
            }
            return adHolder;
        }
        
        private class AdHolder
        {
            internal string adUnitId;
            internal bool active;
            /// <summary>
            /// Starts with a no-op delegate so invoking it with no listeners is harmless.
            /// </summary>
            private Action<float> heightChanged = _ => { };
            internal event Action<float> heightListeners
            {
                add => heightChanged += value;
                remove => heightChanged -= value;
            }
            /// <summary>
            /// Last height pushed to listeners; it is 0 after a hide.
            /// </summary>
            internal float height;

            internal void FireHeightIfChanged()
            {
                // Hidden banners are skipped, so the 0 reported by Hide is not overwritten while
                // hidden.
                if (active == false)
                {
                    return;
                }
                // Adds 0.15 to the SDK's adaptive height, e.g. 50 becomes 50.15; listeners run
                // only when this differs from the last pushed value under exact float comparison.
                float newHeight = 0.15f + (float)MaxSdk.GetAdaptiveBannerHeight(adUnitId);
                if (newHeight != height)
                {
                    height = newHeight;
                    heightChanged?.Invoke(height);
                }
            }

            /// <summary>
            /// Unlike FireHeightIfChanged, this always stores and invokes, choosing 0 for an
            /// inactive banner.
            /// </summary>
            internal void FireHeight()
            {
                if (active == false)
                {
                    height = 0;
                    heightChanged?.Invoke(height);
                    return;
                }
                float newHeight = 0.15f + (float)MaxSdk.GetAdaptiveBannerHeight(adUnitId);
                height = newHeight;
                heightChanged?.Invoke(height);
            }
        }
    }
}

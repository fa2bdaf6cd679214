// Stand-in for the project's ads manager: every ad request ends in LoadFailed (no fill), so no ad is ever shown.
using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.Shared.Models.Admob;
using UnityEngine;

namespace CalveNor
{
	internal class AdsManager : MonoBehaviour
	{
		private static AdsManager manager;

		internal static AdsManager instance
		{
			get
			{
				if (!manager)
				{
					manager = new GameObject("AdsManager").AddComponent<AdsManager>();
				}
				return manager;
			}
		}

		internal static bool IsSceneLoading;
		internal static bool loadOnFrame;
		internal static bool IsAdShown => false;

		// Work queued for the next frame.
		internal readonly Queue<Action> waiter = new Queue<Action>();

		private readonly Dictionary<string, LoadState> loadStates = new Dictionary<string, LoadState>();

		private void Update()
		{
			while (waiter.Count > 0)
			{
				waiter.Dequeue()();
			}
		}

		private void Request(string ad)
		{
			loadStates[ad] = LoadState.LoadFailed;
		}

		private LoadState StateOf(string ad)
		{
			return loadStates.TryGetValue(ad, out LoadState state) ? state : LoadState.None;
		}

		internal void CacheMaxInterstitialAndRewardedVideo()
		{
		}

		internal bool IsRateAppAvailable()
		{
			return false;
		}

		internal bool IsAppOpenAdUnavailable()
		{
			return StateOf("AppOpen") != LoadState.Loaded;
		}

		internal void RequestAppOpenAd(bool retry) => Request("AppOpen");
		internal void RequestAmazonAppOpenAd(bool retry) => Request("AmazonAppOpen");

		internal IEnumerator WaitForRequestedAppOpenAdCo(Action<bool> callback)
		{
			yield return new WaitUntil(() => StateOf("AppOpen") != LoadState.Loading);
			callback(StateOf("AppOpen") == LoadState.Loaded);
		}

		internal IEnumerator WaitForRequestedAmazonAppOpenAdCo(Action<bool> callback)
		{
			yield return new WaitUntil(() => StateOf("AmazonAppOpen") != LoadState.Loading);
			callback(StateOf("AmazonAppOpen") == LoadState.Loaded);
		}

		internal void RequestMaxInterstitial(bool retry) => Request("MaxInterstitial");
		internal LoadState GetMaxInterstitialLoadState() => StateOf("MaxInterstitial");
		internal void RequestMaxRewardedVideo(bool retry) => Request("MaxRewardedVideo");
		internal LoadState GetMaxRewardedVideoLoadState() => StateOf("MaxRewardedVideo");
		internal void RequestFirebaseInterstitial(bool retry) => Request("FirebaseInterstitial");
		internal LoadState GetFirebaseInterstitialLoadState() => StateOf("FirebaseInterstitial");
		internal void RequestFirebaseRewardedVideo(bool retry) => Request("FirebaseRewardedVideo");
		internal LoadState GetFirebaseRewardedVideoLoadState() => StateOf("FirebaseRewardedVideo");
		internal void RequestGoogleInterstitial(bool retry) => Request("GoogleInterstitial");
		internal LoadState GetGoogleInterstitialLoadState() => StateOf("GoogleInterstitial");
		internal void RequestAppLovinMaximumAdMobMediatedInterstitial(bool retry) => Request("AppLovinWrapperInterstitial");
		internal LoadState GetAppLovinWrapperInterstitialLoadState() => StateOf("AppLovinWrapperInterstitial");
		internal void RequestAppLovinMaximumAdMobMediatedRewarded(bool retry) => Request("AppLovinWrapperRewarded");
		internal LoadState GetAppLovinWrapperRewardedLoadState() => StateOf("AppLovinWrapperRewarded");
		internal void RequestLevelPlayInterstitial(int index, bool retry) => Request("LevelPlayInterstitial");
		internal LoadState GetLevelPlayInterstitialLoadState() => StateOf("LevelPlayInterstitial");
		internal void RequestAppLovinRewarded(bool retry) => Request("AppLovinRewarded");
		internal LoadState GetAppLovinRewardedLoadState() => StateOf("AppLovinRewarded");
		internal void RequestAppLovinInterstitial(bool retry) => Request("AppLovinInterstitial");
		internal LoadState GetAppLovinInterstitialLoadState() => StateOf("AppLovinInterstitial");
		internal void RequestAmazonInterstitial(bool retry) => Request("AmazonInterstitial");
		internal LoadState GetAmazonInterstitialLoadState() => StateOf("AmazonInterstitial");
		internal void RequestStartAppInterstitial(bool retry) => Request("StartAppInterstitial");
		internal LoadState GetStartAppInterstitialLoadState() => StateOf("StartAppInterstitial");
	}
}

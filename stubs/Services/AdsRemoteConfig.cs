// Stand-in for the project's ads remote config: the ad and splash settings keep their defaults (nothing is fetched for them),
// and the country and consent version are taken as they are.
using System;
using System.Collections;

namespace CalveNor.Shared.Models
{
	internal class AdsRemoteConfigSingleton : RemoteConfigBase
	{
		internal static AdsRemoteConfigSingleton instance { get; } = new AdsRemoteConfigSingleton();

		internal bool CountryCodeAndConsentVersionActivated { get; private set; }

		internal bool IsIncludedInGroupTargetedAds;
		internal bool UseCustomOmidService;
		internal bool UseCustomLoggingSourceUrl;
		internal bool IsDisableOmidForAnyReason;
		internal string CustomOmidServiceUrl = "";
		internal string CustomLoggingSourceUrl = "";

		internal bool splashAdNextLaunch;
		internal int startAppSplashAdPhaseAppearance;
		internal int yandexSplashAdPhaseAppearance;
		internal int googleOpenSplashAdPhaseAppearance;
		internal float splashAdMinimumLoadDuration;
		internal float splashAdLoadTimeout;
		internal bool googleOpenSplashAdNextLaunch;
		internal bool amazonSplashAdNextLaunch;
		internal bool startAppSplashAdNextLaunch;
		internal string googleOpenIdForSplashScreen = "";
		internal string amazonIdForSplashScreen = "";
		internal bool mainZoneScreenAllowed;
		internal bool eht;
		internal bool enableTargetedAdsForFourthSplashScreen;
		internal bool enableFourthSplashScreenPrebid;

		internal float maxInterstitialLoadRetryTime;
		internal float maxRewardedVideoLoadRetryTime;
		internal float interstitialLoadRetryTime;
		internal float rewardedVideoLoadRetryTime;
		internal float maximumLoadRetryTime;
		internal float ironSourceLoadRetryTime;
		internal float applovinLoadRetryTime;
		internal float amazonLoadRetryTime;
		internal float startAppLoadRetryTime;
		internal int retryCountForBiddingInterstitialOnAides;

		internal bool IsMainZoneScreenAllowed()
		{
			return mainZoneScreenAllowed;
		}

		internal IEnumerator LoadCountryCodeAndVersionOrDefaultAndActivateCo(Action<bool> callback)
		{
			CountryCodeAndConsentVersionActivated = true;
			callback(true);
			yield break;
		}
	}
}

// Stand-in for AppLovin MAX: no ad is ever ready; a load answers with the load-failed callback and a show with the display-failed callback.
using System;
using UnityEngine;

public class MaxSdkBase
{
	public enum BannerPosition
	{
		BottomCenter
	}

	public class ErrorInfo
	{
		public int Code { get; }
		public string Message { get; }

		internal ErrorInfo(int code, string message)
		{
			Code = code;
			Message = message;
		}
	}

	public class AdInfo
	{
		/// <summary>
		/// The network name is always empty and the revenue always 0 here. MAX fills both from the
		/// ad that was served.
		/// </summary>
		public string NetworkName { get; } = "";
		public double Revenue { get; }

		internal AdInfo()
		{
		}
	}

	// MAX's code for "no ad to show".
	internal const int NoFill = 204;

	internal static ErrorInfo NoFillError()
	{
		return new ErrorInfo(NoFill, "No fill.");
	}
}

public class MaxSdk : MaxSdkBase
{
	// Nothing initializes the SDK here.
	public static bool IsInitialized()
	{
		return false;
	}

	public static void LoadInterstitial(string adUnitIdentifier)
	{
		// The load-failed event fires at once, inside this call, with no fill. In MAX a load is
		// asynchronous, and the loaded or load-failed event comes later, after the ad request.
		MaxSdkCallbacks.Interstitial.FireLoadFailed(adUnitIdentifier, NoFillError());
	}

	public static bool IsInterstitialReady(string adUnitIdentifier)
	{
		return false;
	}

	public static void ShowInterstitial(string adUnitIdentifier)
	{
		MaxSdkCallbacks.Interstitial.FireDisplayFailed(adUnitIdentifier, NoFillError(), new AdInfo());
	}

	public static void LoadRewardedAd(string adUnitIdentifier)
	{
		MaxSdkCallbacks.Rewarded.FireLoadFailed(adUnitIdentifier, NoFillError());
	}

	public static bool IsRewardedAdReady(string adUnitIdentifier)
	{
		return false;
	}

	public static void ShowRewardedAd(string adUnitIdentifier)
	{
		MaxSdkCallbacks.Rewarded.FireDisplayFailed(adUnitIdentifier, NoFillError(), new AdInfo());
	}

	// Banners are never filled, so they take no height.
	public static void CreateBanner(string adUnitIdentifier, BannerPosition bannerPosition)
	{
	}

	public static void SetBannerBackgroundColor(string adUnitIdentifier, Color color)
	{
	}

	public static void SetBannerExtraParameter(string adUnitIdentifier, string key, string value)
	{
	}

	public static void ShowBanner(string adUnitIdentifier)
	{
	}

	public static void HideBanner(string adUnitIdentifier)
	{
	}

	public static float GetAdaptiveBannerHeight(string adUnitIdentifier)
	{
		// This stub always returns 0. MAX returns the adaptive banner's height for the device's
		// screen width.
		return 0f;
	}
}

public static class MaxSdkCallbacks
{
	public class FullscreenAd
	{
		public event Action<string, MaxSdkBase.AdInfo> OnAdLoadedEvent;
		public event Action<string, MaxSdkBase.ErrorInfo> OnAdLoadFailedEvent;
		public event Action<string, MaxSdkBase.AdInfo> OnAdDisplayedEvent;
		public event Action<string, MaxSdkBase.ErrorInfo, MaxSdkBase.AdInfo> OnAdDisplayFailedEvent;
		public event Action<string, MaxSdkBase.AdInfo> OnAdHiddenEvent;
		public event Action<string, MaxSdkBase.AdInfo> OnAdClickedEvent;

		internal void FireLoadFailed(string adUnitIdentifier, MaxSdkBase.ErrorInfo errorInfo)
		{
			OnAdLoadFailedEvent?.Invoke(adUnitIdentifier, errorInfo);
		}

		internal void FireDisplayFailed(string adUnitIdentifier, MaxSdkBase.ErrorInfo errorInfo, MaxSdkBase.AdInfo adInfo)
		{
			OnAdDisplayFailedEvent?.Invoke(adUnitIdentifier, errorInfo, adInfo);
		}
	}

	public static FullscreenAd Interstitial { get; } = new FullscreenAd();
	public static FullscreenAd Rewarded { get; } = new FullscreenAd();
}

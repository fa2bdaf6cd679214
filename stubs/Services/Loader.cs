// Stand-in for the ad, consent and splash services the loader (Shared/Loader/LoaderView) starts: no consent platform, no
// tracking prompt and no splash ad exist here, so each step ends at once and nothing is requested or shown.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalveNor.Shared.Models
{
	internal class FirebaseRemoteConfigSingleton
	{
		internal static FirebaseRemoteConfigSingleton instance { get; } = new FirebaseRemoteConfigSingleton();

		internal LoadRequest LoadAllNowCo()
		{
			return new LoadRequest(FetchAndActivate());
		}

		internal IEnumerator LoadFromDiskOrDefaultAndActivateCo()
		{
			yield return new LoadRequest(global::Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.ActivateAsync());
		}

		private static async Task FetchAndActivate()
		{
			await global::Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.FetchAsync(TimeSpan.Zero);
			await global::Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultInstance.ActivateAsync();
		}

		internal class LoadRequest : CustomYieldInstruction
		{
			private readonly Task task;

			internal LoadRequest(Task task)
			{
				this.task = task;
			}

			public override bool keepWaiting => !task.IsCompleted;
			internal bool Failed => task.IsFaulted || task.IsCanceled;
		}
	}

	internal static class GameplayUnity
	{
		internal static int CircleGizmoSegments = 32;
		internal static float RequestTrackingAuthorizationDelay;
		internal static float RequestAdsDelay;
		internal static string platformEnum => Application.platform.ToString();
		internal static string storeee => Application.platform == RuntimePlatform.IPhonePlayer ? "APP_STORE" : "GOOGLE_PLAY";
	}

	internal static class ColliderExtras
	{
		internal static OutlineGizmosOptionsData OutlineGizmosOptions = new OutlineGizmosOptionsData();

		internal class OutlineGizmosOptionsData
		{
			internal int circleGizmoSegments;
		}
	}
}

namespace CalveNor.Shared.Models.Admob
{
	internal enum LoadState
	{
		None,
		Loading,
		Loaded,
		LoadFailed
	}

	internal enum GlobalKillSwitchProviderEnum
	{
		None,
		AdmobMediation
	}

	internal static class GlobalKillSwitchProvider
	{
		internal static bool IsInterstitialKilled;
		internal static bool IsRewardedVideoKilled;
		internal static GlobalKillSwitchProviderEnum selected;
	}
}

namespace CalveNor.Shared.Models.PluginProviders.Firebase.IdentityTracking
{
	// App tracking transparency exists on iOS only: no answer ever comes here.
	internal static class TrackingAdapter
	{
		internal static event EventHandler ATTAuthorized;
		internal static event EventHandler ATTDenied;
		internal static event EventHandler ATTNotStarted;
	}
}

namespace CalveNor.Shared.Models.PluginProviders.Firebase.PrivacyOptions
{
	internal class PrebidManagerView
	{
		internal static PrebidManagerView instance { get; } = new PrebidManagerView();

		// No consent platform is shown.
		internal IEnumerator RequestUserConsentCo()
		{
			yield break;
		}
	}

	internal class PrebidManager
	{
		internal static PrebidManager Instance { get; } = new PrebidManager();

		internal void SetupOMID(bool useCustomOmidService, string customOmidServiceUrl, bool useCustomLoggingSourceUrl,
			string customLoggingSourceUrl)
		{
		}

		internal void Play()
		{
		}

		internal void UpdateConsentStateAndLocalization()
		{
		}
	}

	internal class GDPRModalView
	{
		internal static GDPRModalView instance { get; } = new GDPRModalView();

		internal IEnumerator UpdateConsentVersionCo()
		{
			yield break;
		}

		internal void ApplyCountrySpecificTranslations(string countryCode)
		{
		}
	}

	internal class AppLovinAgreementView
	{
		internal static bool isMandatory;
		internal static AppLovinAgreementView instance { get; } = new AppLovinAgreementView();

		internal IEnumerator ShowAndWaitAgreementIfNeededCo()
		{
			yield break;
		}
	}

	internal class YandexRTBAgreementView
	{
		internal static bool isMandatory;
		internal static YandexRTBAgreementView instance { get; } = new YandexRTBAgreementView();

		internal IEnumerator ShowAndWaitAgreementIfNeededCo()
		{
			yield break;
		}
	}

	internal static class TargetedAdsChoice
	{
		internal static bool choice;
	}

	internal class TargetedAds
	{
		internal enum SceneName
		{
			AtMainMenu
		}

		internal static TargetedAds instance { get; } = new TargetedAds();

		internal void RequestForPhasedExitSplashScreen(SceneName sceneName)
		{
		}

		internal IEnumerator RequestFourthSplashScreenCo(SceneName sceneName)
		{
			yield break;
		}
	}
}

namespace CalveNor.Shared.Models.PluginProviders.Firebase.Interstitial
{
	internal static class ZoneBroker
	{
		internal const string MainMenuZoneName = "MainMenu";
		internal const string PlaySpaceZoneName = "PlaySpace";
	}

	// The exit splash view is never in a scene here.
	internal class ExitSplashViewController : MonoBehaviour
	{
		internal static ExitSplashViewController instance;
		internal static string cachedLooseSplashAdUnitId;

		internal int phase;
		internal ExitSplashConfig exitSplashConfig = new ExitSplashConfig();

		internal IEnumerator LoadPhasedExitSplashScreenCo(float timeout, int phase)
		{
			yield break;
		}

		internal class ExitSplashConfig
		{
			internal int phaseAppearance;
		}
	}

	internal class PhaseFourSplashScreenHandler
	{
		internal static PhaseFourSplashScreenHandler instance { get; } = new PhaseFourSplashScreenHandler();

		internal void PreloadPhaseFourSplashScreen()
		{
		}

		internal void RequestFourthSplashScreen()
		{
		}

		internal IEnumerator WaitForRequestedFourthSplashScreenCo(float timeout)
		{
			yield break;
		}
	}

	internal class FourthSplashScreenEnabler
	{
		internal static FourthSplashScreenEnabler instance { get; } = new FourthSplashScreenEnabler();

		// No splash screen is made: the answer is no object.
		internal GameObject CreateWithParentInScene(string zoneName, bool prebid, Scene scene)
		{
			return null;
		}

		internal IEnumerator WaitForFourthSplashScreenPrebidRequestCo()
		{
			yield break;
		}
	}

	// The StartApp network is not part of this build.
	internal class StartAppHandler
	{
		internal static StartAppHandler Instance;

		internal void RequestAppOpenAd(bool retry)
		{
		}
	}
}

namespace CalveNor.Shared.Models.PluginProviders.Firebase.RewardedVideo
{
	internal class PlayfabAdSettingsPlugin
	{
		internal static PlayfabAdSettingsPlugin instance { get; } = new PlayfabAdSettingsPlugin();

		internal bool valid;
		internal bool requestInterstitial;
	}

	internal class TapjoyManager
	{
		internal static TapjoyManager instance { get; } = new TapjoyManager();

		internal bool testMode;
		internal bool useTapjoyUIBanner;
		internal bool dismissedTapjoyModal;

		internal void RequestTapjoyMediationInterstitial()
		{
		}
	}
}

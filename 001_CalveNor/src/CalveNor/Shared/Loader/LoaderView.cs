using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.Shared.Models;
using CalveNor.Shared.Models.Admob;
using CalveNor.Shared.Models.PluginProviders.Firebase.Interstitial;
using CalveNor.Shared.Models.PluginProviders.Firebase.RewardedVideo;
using CalveNor.Shared.Models.PluginProviders.Firebase.IdentityTracking;
using NaughtyAttributes;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using CalveNor.Shared.Models.PluginProviders.Firebase.PrivacyOptions;
using CalveNor.Shared.Views;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace CalveNor.Shared.Loader {
	[RequireComponent(typeof(CoroutineQueueComponent))]
	abstract internal class LoaderView : MonoBehaviour {
		internal static LoaderView instance;

		[SerializeField] private protected GameObject loaderCover;
		[SerializeField] private protected CanvasGroup loaderCoverCanvasGroup;
		[SerializeField] private float fadeDuration;
		[SerializeField] private CoroutineQueueComponent coroutineQueueComponent;
		private bool canRequestAds = false;
		private StartupTimer timer = new StartupTimer();
		private bool trackingAuthorized = false;

		private void Awake() {
			DOTween.Init(true, true, LogBehaviour.Verbose).SetCapacity(2000, 200);
			Container container = Container.instance;
			instance = (LoaderView)container.GetSingletonByType(GetType());
			RegisterSingletons(container);

			SceneLoader sceneLoader = (SceneLoader)container.GetSingletonByType("SceneLoader");
			sceneLoader.Initialize();

			ApplyLanguage();

			Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;

#if UNITY_EDITOR
			UnityEditor.EditorApplication.update += EditorApplicationOnupdate;

#endif
		}

		private void OnDestroy() {
#if UNITY_EDITOR
			UnityEditor.EditorApplication.update -= EditorApplicationOnupdate;
#endif
		}

		private void Start() {
			TrackingAdapter.ATTAuthorized += (x, handler) => {
				trackingAuthorized = true;
			};

			TrackingAdapter.ATTDenied += (x, handler) => {
				trackingAuthorized = false;
			};

			TrackingAdapter.ATTNotStarted += (x, handler) => {
				trackingAuthorized = false;
			};

			StartCoroutine(LoadCo());
		}

		private void NoteTime(string key, bool storeTime = true) {
			timer.NoteTime(key, true, storeTime);
		}

		internal void LogTime(string checkpoint) {
			Debug.Log($"{checkpoint}: {timer.Ms} ms");
		}

		#region Loading
		public Dictionary<string, long> GetStartupTimes() {
			return timer.times;
		}

		private IEnumerator LoadCo() {

			NoteTime("LoaderView:LoadCo");

			yield return StartCoroutine(InitializeBeforeConsentCo());

			NoteTime("InitializeBeforeConsentCo");

			yield return StartCoroutine(ShowCMPIfRequiredCo(NoteTime));

			yield return StartCoroutine(InitializeAdsCo());

			ColliderExtras.OutlineGizmosOptions = new ColliderExtras.OutlineGizmosOptionsData() {
				circleGizmoSegments = GameplayUnity.CircleGizmoSegments
			};

			OnLoadCoComplete();
		}

		private IEnumerator RequestTrackingAuthorizationCo() {

			yield return new WaitForSeconds(GameplayUnity.RequestTrackingAuthorizationDelay);
		}

		abstract private protected IEnumerator OpenAndWaitForConsentPopupCo();

		abstract private protected IEnumerator OpenAndWaitForTargetedAdsPopupCo();

		private protected virtual IEnumerator InitializeBeforeConsentCo() {
			// NOP
			yield break;
		}

		abstract private protected void InitializeTracking();

		private IEnumerator InitializeFirebaseCo() {
			var request = FirebaseRemoteConfigSingleton.instance.LoadAllNowCo();
			if (InitializeAdsInParallel()) { StartCoroutine(request); }
			yield return request;

			if (request.Failed) {
				yield return StartCoroutine(FirebaseRemoteConfigSingleton.instance.LoadFromDiskOrDefaultAndActivateCo());
			}
		}

		private IEnumerator ShowCMPIfRequiredCo(Action<string, bool> noteTime) {
			yield return StartCoroutine(PrebidManagerView.instance.RequestUserConsentCo());
			noteTime("PrebidCMP", true);
		}

		abstract private protected void InitializeAdsManager();

		abstract private protected IEnumerator WaitForMainViewCo();

		private IEnumerator InitializeAdsCo() {
			InitializeTracking();

			yield return StartCoroutine(InitializeFirebaseCo());

			var remoteConfig = AdsRemoteConfigSingleton.instance;

			var sceneLoader = SceneLoader.instance;
			string countryCode = null;
			Utils.ApplicationUtil.DetectCountryCode(detectedCountryCode => countryCode = detectedCountryCode);
			yield return new WaitUntil(() => countryCode != null);
			if (sceneLoader) { sceneLoader.name = $"SceneLoader-{countryCode}"; }

			var gdprModal = GDPRModalView.instance;
			yield return StartCoroutine(gdprModal.UpdateConsentVersionCo());
			gdprModal.ApplyCountrySpecificTranslations(countryCode);

			bool failed = false;
			StartCoroutine(remoteConfig.LoadCountryCodeAndVersionOrDefaultAndActivateCo(success => {
				failed = !success;
			}));
			yield return new WaitUntil(() => failed || remoteConfig.CountryCodeAndConsentVersionActivated);

			yield return OpenAndWaitForConsentPopupCo();

			var remoteConfigBase = (RemoteConfigBase)remoteConfig;
			if (AppLovinAgreementView.isMandatory ||
				YandexRTBAgreementView.isMandatory ||
				remoteConfigBase.ApplovinAgreementNeeded ||
				remoteConfigBase.YandexrtbAgreementNeeded) {
				InitializeAdsManager();

				yield return StartCoroutine(AppLovinAgreementView.instance.ShowAndWaitAgreementIfNeededCo());

				yield return StartCoroutine(YandexRTBAgreementView.instance.ShowAndWaitAgreementIfNeededCo());
			}

			if (!remoteConfig.IsIncludedInGroupTargetedAds && trackingAuthorized &&
				Application.platform == RuntimePlatform.IPhonePlayer) {
				yield return StartCoroutine(PrebidManagerView.instance.RequestUserConsentCo());
			}

			var useCustomOmidService = remoteConfig.UseCustomOmidService && !remoteConfig.IsDisableOmidForAnyReason;
			var useCustomLoggingSourceUrl = remoteConfig.UseCustomLoggingSourceUrl && !remoteConfig.IsDisableOmidForAnyReason;
			PrebidManager.Instance.SetupOMID(
				useCustomOmidService,
				remoteConfig.CustomOmidServiceUrl,
				useCustomLoggingSourceUrl,
				remoteConfig.CustomLoggingSourceUrl
			);

			if (!InitializeAdsInParallel()) { InitializeAdsManager(); }
			AdsManager.instance.CacheMaxInterstitialAndRewardedVideo();

			bool waitForInterstitial = !GlobalKillSwitchProvider.IsInterstitialKilled;
			bool waitForRewardedVideo = !GlobalKillSwitchProvider.IsRewardedVideoKilled;

			bool showSplashAd = false;

			if ((ExitSplashViewController.instance != null && ExitSplashViewController.instance.gameObject != null) && remoteConfig.splashAdNextLaunch) {
				showSplashAd = true;
			}

			bool canRequestPhaseFourSplashScreen = false;
			int phase = 0;
			if (showSplashAd) {
				phase = ExitSplashViewController.instance.phase;
				if (phase >= remoteConfig.startAppSplashAdPhaseAppearance || phase >= remoteConfig.yandexSplashAdPhaseAppearance) {
					canRequestPhaseFourSplashScreen = true;
					if (phase == ExitSplashViewController.instance.exitSplashConfig.phaseAppearance) {
						PhaseFourSplashScreenHandler.instance.PreloadPhaseFourSplashScreen();
					}
				}
			}

			if (showSplashAd && timer.Ms >= remoteConfig.splashAdMinimumLoadDuration) {
				yield return new WaitForSecondsRealtime(GameplayUnity.RequestAdsDelay);
				canRequestAds = true;
				if (canRequestPhaseFourSplashScreen) {
					PhaseFourSplashScreenHandler.instance.RequestFourthSplashScreen();
				} else {
					phase = ExitSplashViewController.instance.phase;
					yield return StartCoroutine(ExitSplashViewController.instance.LoadPhasedExitSplashScreenCo(remoteConfig.splashAdLoadTimeout, phase));
				}

				if (remoteConfig.googleOpenSplashAdNextLaunch && !AdsManager.instance.IsAppOpenAdUnavailable()) {
					AdsManager.instance.RequestAppOpenAd(true);
				}

				if (remoteConfig.amazonSplashAdNextLaunch) {
					AdsManager.instance.RequestAmazonAppOpenAd(true);
				}

				if (remoteConfig.startAppSplashAdNextLaunch && StartAppHandler.Instance != null) {
					StartAppHandler.Instance.RequestAppOpenAd(true);
				}
			}

			if (showSplashAd) {

				if (canRequestPhaseFourSplashScreen) {
					PhaseFourSplashScreenHandler.instance.WaitForRequestedFourthSplashScreenCo(remoteConfig.splashAdLoadTimeout);
				} else {
					StartCoroutine(AdsManager.instance.WaitForRequestedAppOpenAdCo((success) => {
						if (success && ExitSplashViewController.instance.phase >= remoteConfig.googleOpenSplashAdPhaseAppearance) {
							ExitSplashViewController.cachedLooseSplashAdUnitId = remoteConfig.googleOpenIdForSplashScreen;
						}
						else {
							StartCoroutine(AdsManager.instance.WaitForRequestedAmazonAppOpenAdCo((success) => {
								if (success) {
									ExitSplashViewController.cachedLooseSplashAdUnitId = remoteConfig.amazonIdForSplashScreen;
								}
							}));
						}
					}));
				}

			} else {
				string screenAdZoneName = remoteConfig.IsMainZoneScreenAllowed() ? ZoneBroker.MainMenuZoneName : ZoneBroker.PlaySpaceZoneName;
				if (trackingAuthorized && Application.platform == RuntimePlatform.IPhonePlayer) {
					if (remoteConfig.eht) {
						yield return StartCoroutine(OpenAndWaitForTargetedAdsPopupCo());
						if (TargetedAdsChoice.choice) {
							TargetedAds.instance.RequestForPhasedExitSplashScreen(TargetedAds.SceneName.AtMainMenu);
							StartCoroutine(TargetedAds.instance.RequestFourthSplashScreenCo(TargetedAds.SceneName.AtMainMenu));
						}
					}
				}

				if ((!remoteConfig.eht || !TargetedAdsChoice.choice || remoteConfig.enableTargetedAdsForFourthSplashScreen) && remoteConfig.enableFourthSplashScreenPrebid) {
					_ = FourthSplashScreenEnabler.instance.CreateWithParentInScene(screenAdZoneName, true, SceneManager.GetSceneByName("MainMenu"));
					yield return StartCoroutine(FourthSplashScreenEnabler.instance.WaitForFourthSplashScreenPrebidRequestCo());
				}
			}

			AdsManager.instance.RequestMaxInterstitial(false);
			yield return new WaitUntil(() => AdsManager.instance.GetMaxInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetMaxInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.maxInterstitialLoadRetryTime);
				AdsManager.instance.RequestMaxInterstitial(true);
			}

			AdsManager.instance.RequestMaxRewardedVideo(false);
			yield return new WaitUntil(() => AdsManager.instance.GetMaxRewardedVideoLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetMaxRewardedVideoLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.maxRewardedVideoLoadRetryTime);
				AdsManager.instance.RequestMaxRewardedVideo(true);
			}

			var plugin = PlayfabAdSettingsPlugin.instance;
			if (plugin.valid && plugin.requestInterstitial) {
				AdsManager.instance.RequestFirebaseInterstitial(false);
				yield return new WaitUntil(() => AdsManager.instance.GetFirebaseInterstitialLoadState() != LoadState.Loading);

				if (AdsManager.instance.GetFirebaseInterstitialLoadState() == LoadState.LoadFailed) {
					yield return new WaitForSecondsRealtime(remoteConfig.interstitialLoadRetryTime);
					AdsManager.instance.RequestFirebaseInterstitial(true);
				}

				AdsManager.instance.RequestFirebaseRewardedVideo(false);
				yield return new WaitUntil(() => AdsManager.instance.GetFirebaseRewardedVideoLoadState() != LoadState.Loading);

				if (AdsManager.instance.GetFirebaseRewardedVideoLoadState() == LoadState.LoadFailed) {
					yield return new WaitForSecondsRealtime(remoteConfig.rewardedVideoLoadRetryTime);
					AdsManager.instance.RequestFirebaseRewardedVideo(true);
				}
			}

			switch (GameplayUnity.platformEnum.ToLower()) {
				#region Android
				case string p when p.Contains("android"):
					switch (GlobalKillSwitchProvider.selected) {
						case GlobalKillSwitchProviderEnum.AdmobMediation:

							const int repeatsLimit = 1;
							int repeats = 0;
							var loadState = AdsManager.instance.GetGoogleInterstitialLoadState();
							while (loadState == LoadState.LoadFailed && repeats < repeatsLimit) {
								AdsManager.instance.RequestGoogleInterstitial(true);
								yield return new WaitUntil(() => AdsManager.instance.GetGoogleInterstitialLoadState() != LoadState.Loading);
								if (AdsManager.instance.GetGoogleInterstitialLoadState() == LoadState.LoadFailed) {
									yield return new WaitForSecondsRealtime(remoteConfig.interstitialLoadRetryTime);
								}
								loadState = AdsManager.instance.GetGoogleInterstitialLoadState();
								++repeats;
							}

							-- remoteConfig.retryCountForBiddingInterstitialOnAides;
							break;
					}
					break;
				#endregion

				#region iOS
				case string p when p.Contains("ios"):
					switch (GlobalKillSwitchProvider.selected) {
						case GlobalKillSwitchProviderEnum.AdmobMediation:
							switch (GameplayUnity.storeee) {
								case "APP_STORE":

									const int repeatsLimit = 1;
									int repeats = 0;
									var loadState = AdsManager.instance.GetGoogleInterstitialLoadState();
									while (loadState == LoadState.LoadFailed && repeats < repeatsLimit) {
										AdsManager.instance.RequestGoogleInterstitial(true);
										yield return new WaitUntil(() => AdsManager.instance.GetGoogleInterstitialLoadState() != LoadState.Loading);
										if (AdsManager.instance.GetGoogleInterstitialLoadState() == LoadState.LoadFailed) {
											yield return new WaitForSecondsRealtime(remoteConfig.interstitialLoadRetryTime);
										}
										loadState = AdsManager.instance.GetGoogleInterstitialLoadState();
										++repeats;
									}

									-- remoteConfig.retryCountForBiddingInterstitialOnAides;
									break;
							}
							break;
					}
					break;
				default:
					break;
				#endregion
			}

			if (remoteConfig.retryCountForBiddingInterstitialOnAides > 0) {
				PrebidManager.Instance.Play();
			}

			PrebidManager.Instance.UpdateConsentStateAndLocalization();
			ApplyLanguage();

			yield return StartCoroutine(WaitForMainViewCo());

			AdsManager.instance.RequestAppLovinMaximumAdMobMediatedInterstitial(false);
			yield return new WaitUntil(() => AdsManager.instance.GetAppLovinWrapperInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetAppLovinWrapperInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.maximumLoadRetryTime);
				AdsManager.instance.RequestAppLovinMaximumAdMobMediatedInterstitial(true);
			}

			AdsManager.instance.RequestAppLovinMaximumAdMobMediatedRewarded(false);
			yield return new WaitUntil(() => AdsManager.instance.GetAppLovinWrapperRewardedLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetAppLovinWrapperRewardedLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.maximumLoadRetryTime);
				AdsManager.instance.RequestAppLovinMaximumAdMobMediatedRewarded(true);
			}

			AdsManager.instance.RequestLevelPlayInterstitial(0, false);
			yield return new WaitUntil(() => AdsManager.instance.GetLevelPlayInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetLevelPlayInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.ironSourceLoadRetryTime);
				AdsManager.instance.RequestLevelPlayInterstitial(0, true);
			}

			var tapjoy = TapjoyManager.instance;
			if ((tapjoy.testMode || tapjoy.useTapjoyUIBanner) && !tapjoy.dismissedTapjoyModal) { TapjoyManager.instance.RequestTapjoyMediationInterstitial(); }

			AdsManager.instance.RequestAppLovinRewarded(false);
			yield return new WaitUntil(() => AdsManager.instance.GetAppLovinRewardedLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetAppLovinRewardedLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.applovinLoadRetryTime);
				AdsManager.instance.RequestAppLovinRewarded(true);
			}

			AdsManager.instance.RequestAppLovinInterstitial(false);
			yield return new WaitUntil(() => AdsManager.instance.GetAppLovinInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetAppLovinInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.applovinLoadRetryTime);
				AdsManager.instance.RequestAppLovinInterstitial(true);
			}

			AdsManager.instance.RequestAmazonInterstitial(false);
			yield return new WaitUntil(() => AdsManager.instance.GetAmazonInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetAmazonInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.amazonLoadRetryTime);
				AdsManager.instance.RequestAmazonInterstitial(true);
			}

			AdsManager.instance.RequestStartAppInterstitial(false);
			yield return new WaitUntil(() => AdsManager.instance.GetStartAppInterstitialLoadState() != LoadState.Loading);

			if (AdsManager.instance.GetStartAppInterstitialLoadState() == LoadState.LoadFailed) {
				yield return new WaitForSecondsRealtime(remoteConfig.startAppLoadRetryTime);
				AdsManager.instance.RequestStartAppInterstitial(true);
			}
		}

		internal void FadeInCover() {
			loaderCover.SetActive(true);
			loaderCoverCanvasGroup.alpha = 1f;
			loaderCoverCanvasGroup.blocksRaycasts = true;
		}

		virtual internal IEnumerator FadeInCoverCo() {
			loaderCover.SetActive(true);
			loaderCoverCanvasGroup.alpha = 0f;
			loaderCoverCanvasGroup.blocksRaycasts = true;
			DG.Tweening.Tween loaderCovering = DOTween.To(value => loaderCoverCanvasGroup.alpha = value, loaderCoverCanvasGroup.alpha, 1f, fadeDuration);
			yield return loaderCovering.WaitForCompletion();
		}

		internal void FadeOutCover() {
			loaderCover.SetActive(true);
			loaderCoverCanvasGroup.alpha = 0f;
			loaderCoverCanvasGroup.blocksRaycasts = false;
		}

		virtual internal IEnumerator FadeOutCoverCo() {
			loaderCover.SetActive(true);
			loaderCoverCanvasGroup.alpha = 1f;
			loaderCoverCanvasGroup.blocksRaycasts = false;
			DG.Tweening.Tween loaderCovering = DOTween.To(value => loaderCoverCanvasGroup.alpha = value, loaderCoverCanvasGroup.alpha, 0f, fadeDuration);
			yield return loaderCovering.WaitForCompletion();
		}

		internal void ShowCover(bool visible) {
			if (visible) { FadeInCover(); } else { FadeOutCover(); }
		}
		#endregion

		#region Events
		virtual private protected void RegisterSingletons(Container container) {
		}

		virtual private protected void OnLoadCoComplete() {
		}

		virtual private protected bool InitializeAdsInParallel() {
			return false;
		}
#if UNITY_EDITOR
		private void EditorApplicationOnupdate() {
			if (coroutineQueueComponent) {
				coroutineQueueComponent.UpdatePresentValues();
			}
		}
#endif
		#endregion

		virtual private protected void ApplyLanguage() {
		}
	}
}

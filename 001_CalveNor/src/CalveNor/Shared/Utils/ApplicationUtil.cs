/*
 * Static helpers for application-level tasks: quitting, a network reachability check, opening URLs
 * and the store review page, and two Android system queries made through JNI. The device's region
 * code is read once and cached. Callers that ask while the read is pending are queued and all
 * answered when it completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CalveNor.Shared.Utils.URLOpener;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
    public class ApplicationUtil
    {
        private const float INTERNET_CONNECTION_CHECK_INTERVAL = 10f;
        private static float nextInternetConnectionCheckAt;
        private static Coroutine checkInternetConnectionCoroutine;
        private static event Action<bool> checkInternetConnectionCallbacks;
        private static string countryCode;
        private static Coroutine countryCodeCoroutine;
        private static List<Action<string>> countryCodeCallbacks;
        private static URLOpenerBase urlOpener;

        internal static void SafeQuit()
        {
            Application.Quit();
        }

        static ApplicationUtil()
        {
        }

        /// <summary>
        /// Answers at once with true for any reachability other than NotReachable. It reports only
        /// whether a carrier or local network is available, not whether a request would succeed.
        /// </summary>
        internal static void CheckInternetConnection(Action<bool> callback)
        {

            callback(Application.internetReachability != NetworkReachability.NotReachable);
        }

        private static IEnumerator CheckInternetConnectionCo()
        {
            yield break;
        }

        /// <summary>
        /// Three cases: a cached code answers at once, a pending read queues the callback, and
        /// otherwise a new list is started and the read begins. A callback may therefore run
        /// synchronously or on a later frame.
        /// </summary>
        internal static void DetectCountryCode(Action<string> callback)
        {
            if (countryCode != null)
            {
                callback(countryCode);
                return;
            }
            if (countryCodeCoroutine != null)
            {
                countryCodeCallbacks!.Add(callback);
                return;
            }
            countryCodeCallbacks = new List<Action<string>> { callback };
            countryCodeCoroutine = ThreadUtil.StartCoroutine(DetectCountryCodeCo());
        }

        /// <summary>
        /// Takes the code of the device's region, then answers every queued caller.
        /// </summary>
        private static IEnumerator DetectCountryCodeCo()
        {
            yield return null;
            // Takes the two-letter ISO region name, for example "US". Setting countryCode before
            // the callbacks run means any later call hits the cache.
            countryCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            countryCodeCoroutine = null;
            foreach (Action<string> callback in countryCodeCallbacks)
            {
                callback(countryCode);
            }
        }

        internal static void OpenURL(string url)
        {
            // A URL with neither prefix has Dict.HTTP put in front of it. A URL that already has
            // either prefix is passed on unchanged.
            if (!url.StartsWith(Dict.HTTPS) && !url.StartsWith(Dict.HTTP))
                url = Dict.HTTP + url;
            Application.OpenURL(url);
        }

        internal static void RequestStoreReview()
        {
            // The app id is appended directly to Dict.STORE_REVIEW_URL.
            Application.OpenURL(Dict.STORE_REVIEW_URL + CalveNor.Shared.AssetSettings.AppId);
        }

        internal static int GetAndroidSDKVersion()
        {
            // Reads android.os.Build.VERSION.SDK_INT through JNI. The using block releases the
            // Java class reference.
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }

        /// <summary>
        /// Reads the Settings.Global value for AIRPLANE_MODE_ON through the current activity's
        /// content resolver; a value of 1 means on. Any exception, including on a non-Android
        /// player, results in false.
        /// </summary>
        internal static bool IsAndroidAirplaneModeOn()
        {
            try
            {
                using (AndroidJavaClass settings = new AndroidJavaClass("android.provider.Settings$Global"))
                using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    return settings.CallStatic<int>("getInt", unityActivity.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getContentResolver"), settings.GetStatic<string>("AIRPLANE_MODE_ON")) == 1;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}

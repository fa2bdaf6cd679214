/*
 * Android URL opener: it first treats the URL as a package name and launches that installed app,
 * then tries the same name with ".lite" appended, and only if neither starts does it pass the URL
 * to Application.OpenURL. Launching goes through the current Unity activity's package manager,
 * which supplies a launch intent, and startActivity.
 */
using System;
using UnityEngine;

namespace CalveNor.Shared.Utils.URLOpener
{
	internal class AndroidURLOpener : URLOpenerBase
	{
		internal override void OpenURL(string url)
		{
			// E.g. "a.b" tries package a.b, then a.b.lite, and only then opens "a.b" as a URL.
			if (!this.OpenAndroidApplicationIfInstalled(url) && !this.OpenAndroidApplicationIfInstalled(url + ".lite"))
			{
				Application.OpenURL(url);
				return;
			}
		}

		internal override void RequestStoreReview()
		{
			IntPtr methodID = AndroidJNI.GetStaticMethodID(new AndroidJavaClass("com.google.android.play.core.review.ReviewManagerFactory").GetRawClass(), "create", "(Landroid/content/Context;)Lcom/google/android/play/core/review/ReviewManager;");
		}

		private bool OpenAndroidApplicationIfInstalled(string bundleId)
		{
			bool started = false;
			bool result;
			try
			{
				// getLaunchIntentForPackage returns null when the package is not installed or has
				// no launcher activity.
				AndroidJavaObject launchIntent = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getPackageManager", new object[0]).Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[] { bundleId });
				if (launchIntent == null)
				{
					result = false;
				}
				else
				{
					// A failed startActivity is logged and reported as false, so OpenURL goes on
					// to the next option.
					try
					{
						AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
						currentActivity.Call("startActivity", new object[] { launchIntent });
						started = true;
					}
					catch (Exception ex)
					{
						Debug.LogError("Start android app intent with Error");
						Debug.LogException(ex);
					}
					result = started;
				}
			}
			catch (Exception ex2)
			{
				// Any JNI failure while looking up the intent is also treated as the app not being
				// available.
				Debug.LogError("Could not find android app intent");
				Debug.LogException(ex2);
				result = false;
			}
			return result;
		}

		public AndroidURLOpener()
		{
		}
	}
}

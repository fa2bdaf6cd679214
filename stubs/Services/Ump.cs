// Stand-in for the Google UMP consent manager the settings call: no consent platform exists here, so consent is not required; a reset forgets it and the privacy form is only logged.
using UnityEngine;

namespace CalveNor.Shared.Models.PluginProviders.Firebase.PrivacyOptions
{
	internal class GoogleUmpManager
	{
		internal enum Status
		{
			Unknown,
			Required,
			NotRequired,
			Granted
		}

		internal static GoogleUmpManager Instance { get; } = new GoogleUmpManager();
		internal static Status ConsentStatus = Status.NotRequired;
		internal static bool UserHasGrantedTargetedAds;

		internal void ResetConsentInformation()
		{
			ConsentStatus = Status.Unknown;
			UserHasGrantedTargetedAds = false;
		}

		internal void ShowPrivacyOptionForm()
		{
			Debug.Log("[GoogleUmpManager] privacy options form");
		}
	}
}

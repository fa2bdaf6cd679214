using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using TMPro;
using UnityEngine;

namespace CalveNor.Shared.Managers
{
	/// <summary>
	/// Settings of the running app that last across scenes.
	/// </summary>
	public static class ConfigureManager
	{
		public static bool multiplayer2v2HasStarted;
		public static int multiplayer2v2PointsA;
		public static int multiplayer2v2PointsB;
		public static int cpuExperience;
		public static bool advancedNotificationsTutorialAlreadyShown;
		public static bool pocketTutorialAlreadyShown;
	}

	public enum SFXs
	{
		BilliardEnter,
		BilliardWrong
	}

	public enum globalSFX
	{
		billiardShot
	}

	/// <summary>
	/// Sound effects by id, as the assets under Resources/Sounds.
	/// </summary>
	public static class AudioLibrary
	{
		public static AudioClip Get(Enum id)
		{
			return Resources.Load<AudioClip>("Sounds/" + id);
		}
	}

	[Serializable]
	public class AdvancedNotificationsMessage
	{
		public string description;
	}

	/// <summary>
	/// Shows one of its messages in its text.
	/// </summary>
	public class AdvancedNotificationsManager : MonoBehaviour
	{
		public List<AdvancedNotificationsMessage> messages = new List<AdvancedNotificationsMessage>();
		public TMP_Text text;

		public void ShowMessage(AdvancedNotificationsMessage message)
		{
			text.text = message.description;
			gameObject.SetActive(true);
		}
	}

	public static class MobileHaptics
	{
		public static void LightImpact()
		{
			Haptic.LightFeedback();
		}
	}

	public static class RetroVibration
	{
		public static bool HasAdvVibrator()
		{
			return Application.isMobilePlatform;
		}

		public static void Cancel()
		{
			// Nothing vibrates off the device.
		}
	}
}

using System;
using CalveNor.Shared.Views;
using UnityEngine;

namespace CalveNor.Puzzler.Utilities
{
	internal static class LorvomexUtil
	{
		// Runs the action; an error it throws is logged instead of breaking the caller.
		internal static void CatchErrorWrapper(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static WaitForSeconds WaitForSeconds(float seconds)
		{
			return new WaitForSeconds(seconds);
		}
	}
}

namespace CalveNor.Shared.Controllers.Sounds
{
	// Plays the game's one-shot sounds; a scene without one plays none.
	internal class SoundController : SingletonBaseView<SoundController>
	{
		internal static SoundController Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private AudioSource audioSource;

		internal void SpawnShotOneBasicSoundEffect(AudioClip clip, float volume)
		{
			this.audioSource.PlayOneShot(clip, volume);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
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

	internal static class DictionaryExtensions
	{
		internal static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> map, TKey key, TValue fallback)
		{
			return map.TryGetValue(key, out TValue value) ? value : fallback;
		}
	}

	internal static class EnumerableExtensions
	{
		// The first of these, or else the first of the others; default when both are empty.
		internal static T OrElse<T>(this IEnumerable<T> items, IEnumerable<T> others)
		{
			foreach (T item in items)
			{
				return item;
			}
			foreach (T item in others)
			{
				return item;
			}
			return default(T);
		}
	}

	internal static class EaseCurve
	{
		// Calls back with the eased time, 0 to 1, each frame over the duration.
		internal static IEnumerator CallBack(Action<float> callBack, float duration)
		{
			for (float time = 0f; time < duration; time += Time.deltaTime)
			{
				callBack(Mathf.SmoothStep(0f, 1f, time / duration));
				yield return null;
			}
			callBack(1f);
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

		internal void PlayVictorySoundEffect(List<AudioClip> clips)
		{
			if (clips.Count > 0)
			{
				this.audioSource.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Count)]);
			}
		}
	}
}

namespace CalveNor.Shared.Managers.Particles
{
	// The particles' shared parameters; the "show" value is read by the particles spawned after it is set.
	internal class ParticleController
	{
		internal static readonly ParticleController Instance = new ParticleController();

		internal string showParamValue;

		internal void SetShowParamValue(string value)
		{
			this.showParamValue = value;
		}
	}
}

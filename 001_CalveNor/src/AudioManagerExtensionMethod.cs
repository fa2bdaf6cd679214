/*
 * Lets a clip or clip array play itself, as in clip.Play(). Each method passes every argument
 * unchanged to the matching Play overload of the AudioManager singleton, with the same defaults.
 */
using UnityEngine;

public static class AudioManagerExtensionMethod
{
	public static void Play(this AudioClip[] arrayClip, float pitch = 1f, float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true)
	{
		AudioManager.Instance.Play(arrayClip, pitch, randomPitch, volume, channel, waitForComplete, playOnEmptyChannel);
	}

	public static void Play(this AudioClip suono, float pitch = 1f, float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true)
	{
		AudioManager.Instance.Play(suono, pitch, randomPitch, volume, channel, waitForComplete, playOnEmptyChannel);
	}
}

using CalveNor.Shared.Managers;
using UnityEngine;

/// <summary>
/// The sound effects the games play by clip or by library id, on the scene's SoundManager when there is one.
/// </summary>
public partial class SoundManager
{
	public static void PlaySFX(AudioClip clip)
	{
		PlaySoundOneShot(clip, 1f, 1f);
	}

	public static void PlaySFXFromLibrary(SFXs id)
	{
		PlaySFX(AudioLibrary.Get(id));
	}

	public static void PlaySoundOneShotFromLibrary(SFXs id)
	{
		PlaySFX(AudioLibrary.Get(id));
	}

	public static void PlaySoundOneShot(AudioClip clip, float volume, float pitch)
	{
		if (Instance)
			Instance.PlaySound(clip, SoundType.SFX, volume, null, pitch);
	}
}

global using DiscoMaster = AudioManager;
global using ConsumatoreAudio = AudioManager;
using UnityEngine;

// The other names the code gives the shared sound player (DiscoMaster, ConsumatoreAudio) and the
// calls it makes under them.
public partial class AudioManager
{
	public static bool EXISTS => IsCreato;
	public static AudioManager I => Instance;
	public static AudioManager i => Instance;
	public static AudioManager So => Instance;

	public void CreaSuono(AudioClip clip, float volume, float pitch)
	{
		Play(clip, pitch, 0f, volume);
	}

	public void RiproduciSFX(AudioClip clip, float pitch = 1f, float randomPitch = 0f, float volume = 1f)
	{
		Play(clip, pitch, randomPitch, volume);
	}

	/// <summary>
	/// One of the clips, if there is a player, at a volume of direction kept within volumeMin and
	/// volumeCapped and a pitch between pitchMin and pitchMax.
	/// </summary>
	public static void PlayRandomPitchIfPossible(AudioClip[] suoni, int canale, float volumeCapped = 1f, float volumeMin = 0f, float direction = 1f, float pitchMax = 1f, float pitchMin = 1f)
	{
		if (!IsCreato || suoni == null || suoni.Length == 0)
			return;
		float pitch = (pitchMax + pitchMin) / 2f;
		float randomPitch = pitch > 0f ? (pitchMax - pitchMin) / 2f / pitch : 0f;
		Instance.Play(suoni, pitch, randomPitch, Mathf.Clamp(direction, volumeMin, volumeCapped), canale);
	}
}

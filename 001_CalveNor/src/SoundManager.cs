using CalveNor.TwoPlayers.Chess2.Engine;
using UnityEngine;

/// <summary>
/// Plays the games' sound effects on its AudioSource while one is in the scene (Instance); the chess move sounds by kind.
/// </summary>
public partial class SoundManager : MonoBehaviour
{
	public enum SoundType
	{
		SFX
	}

	public static SoundManager Instance { get; private set; }

	[Tooltip("One clip per MoveSound")]
	public AudioClip[] moveSounds;

	private void Awake()
	{
		Instance = this;
	}

	public void PlaySound(AudioClip clip, SoundType type, float volume, Transform at = null, float pitch = 1f)
	{
		AudioSource source = GetComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// The clip of the move's kind, at once; played tells whether there was one to play.
	/// </summary>
	public static void PlayMoveSoundSync(MoveSound sound, int piece, out bool played)
	{
		played = Instance && Instance.moveSounds != null && Instance.moveSounds.Length > (int) sound;
		if (played)
			Instance.PlaySound(Instance.moveSounds[(int) sound], SoundType.SFX, 1f);
	}
}

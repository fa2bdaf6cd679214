using UnityEngine;

// The score popup's sounds, played on the shared sound player when it exists
public partial class AudioManager
{
	public static HeartsSoundFactory SoundFactory { get; } = new HeartsSoundFactory();

	public class HeartsSoundFactory
	{
		public AudioClip pointingScore;
		public AudioClip pointingTotal;

		public void PlaySfxPointingScore() => Play(pointingScore);

		public void PlaySfxPointingTotal() => Play(pointingTotal);

		static void Play(AudioClip clip)
		{
			if (EXISTS && clip != null)
				Instance.RiproduciSFX(clip);
		}
	}
}

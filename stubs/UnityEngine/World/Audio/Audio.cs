// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound plays, a source keeps its state and play time.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public partial class AudioSource : Behaviour
	{
		bool playing, paused;
		float startedAt, pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Elapsed => ((paused ? pausedAt : Time.unscaledTime) - startedAt) * Mathf.Abs(pitch);

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
					return false;
				if (loop || clip == null)
					return clip != null;
				if (Elapsed < clip.length)
					return true;
				playing = false;
				return false;
			}
		}

		public float time
		{
			get { return !playing || clip == null || clip.length <= 0f ? 0f : loop ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length); }
			set { startedAt = (paused ? pausedAt : Time.unscaledTime) - value / Mathf.Max(Mathf.Abs(pitch), 0.0001f); }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startedAt = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = paused = false;
		}

		public void Pause()
		{
			if (!playing || paused)
				return;
			paused = true;
			pausedAt = Time.unscaledTime;
		}

		public void UnPause()
		{
			if (!paused)
				return;
			paused = false;
			startedAt += Time.unscaledTime - pausedAt;
		}

		/// <summary>
		/// Empty here, so the one-shot changes neither isPlaying nor time; Unity plays the clip
		/// alongside whatever the source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	public partial class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}
}

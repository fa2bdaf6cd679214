using System;
using UnityEngine;

namespace CalveNor.Games.Hangman
{
	/// <summary>
	/// The game's theme colours and sounds, reached by its keys through Main.i.
	/// </summary>
	public class Main : MonoBehaviour
	{
		public static Main i;

		[Serializable]
		public class Theme
		{
			public Color correct;
			public Color correctDarkened;
			public Color filled;
		}

		[Serializable]
		public class AudioClips
		{
			public AudioClip correct;
		}

		public Theme theme = new Theme();
		public AudioClips audioClips = new AudioClips();

		void Awake()
		{
			i = this;
		}

		public static void PlayAudio(AudioClip clip, bool randomPitch)
		{
			clip.Play(randomPitch: randomPitch ? 0.1f : 0f);
		}
	}

	/// <summary>
	/// The line striking out a key; time is how far its drawing has gone, in seconds.
	/// </summary>
	public class Strike : MonoBehaviour
	{
		public float time;

		void OnEnable()
		{
			time = 0f;
		}

		void Update()
		{
			time += Time.deltaTime;
		}
	}
}

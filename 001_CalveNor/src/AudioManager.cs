/*
 * Keeps a pool of numeroCanali AudioSources, added to this GameObject in Awake, and plays one-shot
 * clips on them. Both Play overloads choose a channel the same way and can skip a busy one. They
 * then set the volume and a random pitch before playing.
 */
using System;
using UnityEngine;

public partial class AudioManager : Singleton<AudioManager>
{
	public override void Awake()
	{
		base.Awake();
		this.canali = new AudioSource[this.numeroCanali];
		for (int i = 0; i < this.numeroCanali; i++)
		{
			this.canali[i] = base.gameObject.AddComponent<AudioSource>();
		}
	}

	public void Play(AudioClip clip, float pitch = 1f, float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true)
	{
		if (!waitForComplete)
		{
			// With waitForComplete off and playOnEmptyChannel on, the first idle channel replaces
			// the requested one. If every channel is playing, the requested index is kept.
			if (playOnEmptyChannel)
			{
				for (int i = 0; i < this.canali.Length; i++)
				{
					if (!this.canali[i].isPlaying)
					{
						channel = i;
						break;
					}
				}
			}
		}
		// When limitaSuoniContemporanei is set, nothing plays if the chosen channel is still
		// playing.
		if (!(this.limitaSuoniContemporanei && this.IsChannelPlaying(channel)))
		{
			// Pitch is written only here. A randomPitch of 0.1 gives pitch × a value in [0.9,
			// 1.1], while 0 leaves the channel's previous pitch in place.
			if (randomPitch > 0f)
			{
				this.canali[channel].pitch = pitch * UnityEngine.Random.Range(1f - randomPitch, 1f + randomPitch);
			}
			this.canali[channel].volume = volume;
			this.canali[channel].PlayOneShot(clip);
		}
	}

	public void Play(AudioClip[] arrayClip, float pitch = 1f, float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false, bool playOnEmptyChannel = true)
	{
		if (!waitForComplete && playOnEmptyChannel)
		{
			for (int i = 0; i < this.canali.Length; i++)
			{
				if (!this.canali[i].isPlaying)
				{
					channel = i;
					break;
				}
			}
		}
		if (!(this.limitaSuoniContemporanei && this.IsChannelPlaying(channel)))
		{
			if (randomPitch > 0f)
			{
				this.canali[channel].pitch = pitch * UnityEngine.Random.Range(1f - randomPitch, 1f + randomPitch);
			}
			this.canali[channel].volume = volume;
			// The int overload of Range excludes the upper bound, so any index of the array can be
			// picked.
			int clipIndex = UnityEngine.Random.Range(0, arrayClip.Length);
			this.canali[channel].PlayOneShot(arrayClip[clipIndex]);
		}
	}

	public void Play(AudioClip suono)
	{
		this.Play(suono, 1f, 0f, 1f, 0, false, true);
	}

	public void PlayWithRandomPitch(AudioClip suono)
	{
		this.Play(suono, 1f, 0.1f, 1f, 0, false, true);
	}

	public bool IsChannelPlaying(int canaleDaControllare)
	{
		return this.canali[canaleDaControllare].isPlaying;
	}

	[Header("Numero di canali disponibili")]
	public int numeroCanali;

	[Header("Per evitare sovrapposizioni di onda")]
	public bool limitaSuoniContemporanei;

	[EnableIf("limitaSuoniContemporanei", true)]
	public int maxSuoniContemporanei;

	private AudioSource[] canali;
}

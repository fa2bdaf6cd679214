/*
 * Plays a sound at a pitch taken from a note index, climbing one note per play while plays follow
 * each other within a time threshold. Every Play overload funnels into the one taking
 * Action<float, float>. That overload keeps the shared state: the last note, the last pitch
 * multiplier and a timer since the last play. GetPitch turns a note index into a pitch factor from
 * one of two tables. Ascend keeps one instance per caller type, so separate callers climb
 * separately.
 */
using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public class SoundAscender
	{
		private Timer timeSinceLast;

		private int lastNote = -1;

		private float lastPitchMultiplier = 1f;

		private readonly int thresholdMs;

		private readonly bool chordalAscension;

		private readonly bool resetAscensionWhenPitchMultiplierChanges;

		private readonly int maxOctaves;

		private static readonly double[] diatonicPitches = new double[13]
	{
		1.0,
		1.0594630943592953,
		1.122462048309373,
		1.189207115002721,
		1.2599210498948734,
		1.3348398541700344,
		1.4142135623730951,
		1.4983070768766807,
		1.587401051968199,
		1.681792830507429,
		1.781797436280879,
		1.8877486253633868,
		2.0
	};

		private static readonly double[] chordalPitches = new double[13]
	{
		1.0,
		1.2599210498948734,
		1.3348398541700344,
		1.4983070768766812,
		1.681792830507429,
		1.7817974362808788,
		2.0,
		2.5198420997897464,
		2.669679708340069,
		2.9966141537533616,
		3.363585661014858,
		3.5635948725617574,
		4.0
	};

		// One ascender per caller type, for Ascend.
		private static readonly Dictionary<Type, SoundAscender> ascenders = new Dictionary<Type, SoundAscender>();

		/// <summary>
		/// Plays closer together than thresholdMs climb one note each; a negative maxOctaves
		/// climbs without end.
		/// </summary>
		public SoundAscender(int thresholdMs = 1000, bool chordalAscension = false, bool resetAscensionWhenPitchMultiplierChanges = true, int maxOctaves = 2)
		{
			this.thresholdMs = thresholdMs;
			this.chordalAscension = chordalAscension;
			this.resetAscensionWhenPitchMultiplierChanges = resetAscensionWhenPitchMultiplierChanges;
			this.maxOctaves = maxOctaves;
		}

		public static float GetPitch(int n, bool chordalAscension = false, int maxOctaves = -1)
        {
			// Note 12 ends one table, which is one octave of diatonic steps or two of chordal ones;
			// past maxOctaves the notes start again from the bottom.
			double[] pitches = chordalAscension ? chordalPitches : diatonicPitches;
			double octaveFactor = pitches[12];
			// Example, diatonic with maxOctaves 2: n = 14 stays 14 after n %= 24, so the result is
			// pitches[2] * pitches[12]. n = 24 wraps to 0 and gives pitches[0]. A maxOctaves of 0
			// or less skips the wrap.
			if (maxOctaves > 0)
				n %= 12 * maxOctaves;
			return (float)(pitches[n % 12] * Math.Pow(octaveFactor, n / 12));
        }

		public int Play(Action<float> playFn, int note = 0, float pitchMultiplier = 1f, bool autoAscend = false, float volume = 1f)
        {
			return Play((pitch, v) => playFn(pitch), note, pitchMultiplier, autoAscend, volume);
        }

		public int Play(Action<float, float> playFn, int note = 0, float pitchMultiplier = 1f, bool autoAscend = false, float volume = 1f)
        {
			// Before the first play timeSinceLast is null, so the first play never ascends. The
			// multiplier is compared exactly, so when the reset option is on, any change in it
			// restarts from the requested note.
			bool soon = timeSinceLast != null && timeSinceLast.Ms < thresholdMs;
			bool sameMultiplier = !resetAscensionWhenPitchMultiplierChanges || pitchMultiplier == lastPitchMultiplier;
			// Climbs only when the requested note is not already higher. Within the threshold, a
			// last note of 3 and a request of 0 gives 4, while a request of 5 plays 5.
			if (autoAscend && soon && sameMultiplier && lastNote >= note)
				note = lastNote + 1;

			playFn(GetPitch(note, chordalAscension, maxOctaves) * pitchMultiplier, volume);

			// Neither lastNote nor the returned value is wrapped; only GetPitch applies
			// maxOctaves. The index therefore keeps growing while the pitch cycles.
			lastNote = note;
			lastPitchMultiplier = pitchMultiplier;
			timeSinceLast = new Timer();
			return note;
        }

		public int Play(AudioClip clip, int note = 0, float pitchMultiplier = 1f, bool autoAscend = false, float volume = 1f)
        {
			return Play((pitch, v) => AudioManager.Instance.Play(clip, pitch, 0f, v), note, pitchMultiplier, autoAscend, volume);
        }

		public int Play(AudioSource source, int note = 0, float pitchMultiplier = 1f, bool autoAscend = false, float volume = 1f)
        {
			return Play((pitch, v) =>
			{
				source.pitch = pitch;
				source.volume = v;
				source.Play();
			}, note, pitchMultiplier, autoAscend, volume);
        }

		/// <summary>
		/// Plays the clip one note higher each time the same caller plays it again soon.
		/// </summary>
		public static int Ascend(Type caller, AudioClip clip, float pitchMultiplier = 1f)
		{
			if (!ascenders.TryGetValue(caller, out SoundAscender ascender))
				ascenders[caller] = ascender = new SoundAscender();
			return ascender.Play(clip, 0, pitchMultiplier, autoAscend: true);
		}
	}
}

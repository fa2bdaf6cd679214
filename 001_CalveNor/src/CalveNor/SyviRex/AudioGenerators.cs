using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CalveNor.SyviRex;

/// <summary>
/// Produces procedural audio from the oscillators in generators, mixing them into the audio filter
/// buffer.
/// </summary>
public class AudioGenerators : MonoBehaviour {
    private bool isGeneratingAudio;

    public List<GeneratorI> generators;

    // The voices a game plays: one per key or tile, a click, one-shot effects, and two free ones.
    public DualOscillator[] adsrs;
    public DualOscillator clickOsc;
    public DualOscillator[] oneShot;
    public DualOscillator oscillator1, oscillator2;

    // The notes of adsrs and the number of one-shots: Awake makes those voices, the click and the free ones, silent
    // until played.
    public double[] adsrFrequencies;
    public int oneShotCount = 1;

    private void Awake() {
        adsrs = adsrFrequencies.Select(Voice).ToArray();
        clickOsc = Voice(440);
        oneShot = Enumerable.Range(0, oneShotCount).Select(i => Voice(440)).ToArray();
        oscillator1 = Voice(440);
        oscillator2 = Voice(440);
    }

    private static DualOscillator Voice(double freq) {
        var voice = new DualOscillator { osc1 = new Oscillator(freq, 1f, 0.5f), osc2 = new Oscillator(freq / 2, 1f, 0.25f) };
        voice.Kill();
        return voice;
    }

    /// <summary>
    /// The lower harmonic's volume is the gain divided by the divisor, so 2 gives half volume; an
    /// id of -1 means none was given.
    /// </summary>
    public DualOscillator GetOscillatorWithLowerHarmonic(double freq, float clip, float gain, float lowerHarmonicVolumeDivisor = 2, int id = -1) {
        // The lower harmonic is an octave down.
        var dual = new DualOscillator {
            osc1 = new Oscillator(freq, clip, gain),
            osc2 = new Oscillator(freq / 2, clip, gain / lowerHarmonicVolumeDivisor),
            id = id
        };
        Add(dual);
        return dual;
    }
    public DualOscillator GetDualOscillator() {
        return GetOscillatorWithLowerHarmonic(440, 1f, 0.5f);
    }
    public Oscillator GetOscillator(double freq, float clip, float gain) {
        var oscillator = new Oscillator(freq, clip, gain);
        Add(oscillator);
        return oscillator;
    }
    public Oscillator GetOscillator() {
        return GetOscillator(440, 1f, 0.5f);
    }

    // The audio thread reads the list, so changes are made under its lock.
    private void Add(GeneratorI generator) {
        generators ??= new List<GeneratorI>();
        lock (generators)
            generators.Add(generator);
    }

    /// <summary>
    /// Unity calls this on the audio thread with interleaved samples, one per channel for each
    /// frame.
    /// </summary>
    private void OnAudioFilterRead(float[] data, int channels) {
        if (!isGeneratingAudio || generators == null)
            return;
        lock (generators) {
            foreach (var generator in generators)
                generator.OnAudioFilterRead(data, channels);
            // The voices stay for the object's life, so they are not in generators.
            foreach (var voice in adsrs.Append(clickOsc).Concat(oneShot))
                voice.OnAudioFilterRead(data, channels);
            // Faded-out generators are done.
            generators.RemoveAll(g => g.IsStopped);
        }
    }

    private void OnDisable() {
        isGeneratingAudio = false;
    }

    private void OnEnable() {
        isGeneratingAudio = true;
    }
}

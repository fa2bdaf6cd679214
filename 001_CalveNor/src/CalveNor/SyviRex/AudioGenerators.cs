using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex;

/// <summary>
/// Produces procedural audio from the oscillators in generators, mixing them into the audio filter
/// buffer.
/// </summary>
public class AudioGenerators : MonoBehaviour {
    private bool isGeneratingAudio;

    public List<GeneratorI> generators;

    /// <summary>
    /// The lower harmonic's volume is the gain divided by the divisor, so 2 gives half volume; an
    /// id of -1 means none was given.
    /// </summary>
    public DualOscillator GetOscillatorWithLowerHarmonic(double freq, float clip, float gain, float lowerHarmonicVolumeDivisor = 2, int id = -1) {
        return default;
    }
    public DualOscillator GetDualOscillator() {
        return default;
    }
    public Oscillator GetOscillator(double freq, float clip, float gain) {
        return default;
    }
    public Oscillator GetOscillator() {
        return default;
    }

    /// <summary>
    /// Unity calls this on the audio thread with interleaved samples, one per channel for each
    /// frame.
    /// </summary>
    private void OnAudioFilterRead(float[] data, int channels) {
    }

    private void OnDisable() {
    }

    private void OnEnable() {
    }
}

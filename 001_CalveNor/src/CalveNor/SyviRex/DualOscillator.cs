using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.SyviRex {
    public enum EPitchClass {
        Chromatic,
        Diatonic,
    }

    public class DualOscillator : GeneratorI {
        public Oscillator osc1;
        public Oscillator osc2;
        public int id;

        // How loud it plays beside other sources, and the instrument that plays notes on it.
        public float credibleSourceVol = 1f;
        private Instrument instrument;
        public Instrument inst => instrument ??= new Instrument(this);

        public class Instrument {
            private readonly DualOscillator osc;
            public InstPlayer.Mode mode;

            public Instrument(DualOscillator osc) {
                this.osc = osc;
            }

            // A MIDI note number: 69 is A4, 440 Hz.
            public void Play(int note, int channel) {
                osc.frequency.value = 440.0 * System.Math.Pow(2.0, (note - 69) / 12.0);
                osc.state = State.On;
            }
        }

        public enum State {
            Off,
            On,
        }

        public State state;

        /// <summary>
        /// A value an LFO can move; node and gain name the parameter itself.
        /// </summary>
        public class Param {
            public double value;
            public Param node => this;
            public Param gain => this;
        }

        public readonly Param frequency = new Param();
        public readonly Param masterGain = new Param();

        // Slow modulations: the parameter, how far, how fast (Hz) and the wave shape.
        public readonly List<(Param target, double depth, float rate, string waveform)> lfos = new List<(Param, double, float, string)>();

        // Samples left before an envelope releases; negative when none runs.
        private int envelopeSamples = -1;

        /// <summary>
        /// Sounds for the given seconds, then fades out.
        /// </summary>
        public void StartEnvelope(float seconds) {
            state = State.On;
            osc1.Start();
            envelopeSamples = (int)(seconds * AudioSettings.outputSampleRate);
        }

        public void StartOneShot(double freq, float gain, string waveform, float duration, double attack, float decay, float sustain, float release, float detune, double delay) {
            osc1.freq = freq;
            osc1.gain = gain;
            frequency.value = freq;
            masterGain.value = gain;
            StartEnvelope(duration);
        }

        public void AddToLFO(Param target, double depth, float rate, string waveform, EPitchClass pitchClass = EPitchClass.Chromatic, int pitchOffset = 0) {
            lfos.Add((target, depth, rate, waveform));
        }

        // Release, as the key is let go: the note fades out.
        public void Relase() {
            Stop();
        }

        public void Kill() {
            state = State.Off;
            envelopeSamples = -1;
            osc1.Silence();
        }

        /// <summary>
        /// Only osc1 is rendered; osc2 takes no part in output or stopping here.
        /// </summary>
        public void OnAudioFilterRead(float[] data, int channels) {
            osc1.OnAudioFilterRead(data, channels);
            if (envelopeSamples < 0)
                return;
            envelopeSamples -= data.Length / channels;
            if (envelopeSamples <= 0)
                Stop();
        }

        public void Stop() {
            state = State.Off;
            envelopeSamples = -1;
            osc1.Stop();
        }

        public bool IsStopped => osc1.IsStopped;
    }
}

using System;
using System.Collections.Generic;

namespace CalveNor.SyviRex {
    public class DualOscillator : GeneratorI {
        public Oscillator osc1;
        public Oscillator osc2;
        public int id;

        /// <summary>
        /// A value of the voice that LFOs move.
        /// </summary>
        public class Param {
            public readonly List<(double rate, float depth, string shape, EPitchClass pitchClass, int pitchOffset)> lfos = new();
        }

        public class Frequency {
            public readonly Param node = new Param();
        }

        public class Gain {
            public readonly Param gain = new Param();
        }

        public readonly Frequency frequency = new Frequency();
        public readonly Gain masterGain = new Gain();

        // When an enveloped note fades; a held note has none.
        private DateTime releaseAt = DateTime.MaxValue;

        /// <summary>
        /// Only osc1 is rendered; osc2 takes no part in output or stopping here.
        /// </summary>
        public void OnAudioFilterRead(float[] data, int channels) {
            if (DateTime.Now >= releaseAt)
                osc1.Stop();
            osc1.OnAudioFilterRead(data, channels);
        }

        public void Stop() {
            osc1.Stop();
        }

        public bool IsStopped => osc1.IsStopped;

        /// <summary>
        /// Sounds the note for length seconds, then lets it fade.
        /// </summary>
        public void StartEnvelope(float length) {
            osc1.Start();
            releaseAt = DateTime.Now.AddSeconds(length);
        }

        /// <summary>
        /// Sounds the note held, until Kill.
        /// </summary>
        public void Relase() {
            osc1.Start();
            releaseAt = DateTime.MaxValue;
        }

        /// <summary>
        /// Silences the note at once, with no fade.
        /// </summary>
        public void Kill() {
            osc1.Kill();
        }

        /// <summary>
        /// A note of freq at gain for length seconds, without the LFOs of the last one. osc1's plain
        /// sine renders neither the wave shape nor the envelope's times.
        /// </summary>
        public void StartOneShot(int freq, float gain, string shape, float length, double attack, float decay, float sustain, float release, float detune, double delay) {
            osc1.freq = freq;
            osc1.gain = gain;
            frequency.node.lfos.Clear();
            masterGain.gain.lfos.Clear();
            StartEnvelope(length);
        }

        public void AddToLFO(Param param, double rate, float depth, string shape, EPitchClass pitchClass, int pitchOffset) {
            param.lfos.Add((rate, depth, shape, pitchClass, pitchOffset));
        }
    }
}

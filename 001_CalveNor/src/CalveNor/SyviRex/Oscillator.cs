/*
 * Generates a sine tone into Unity's audio buffer, adding it to whatever the buffer already holds.
 * Volume glides toward a target of one or zero, so Start and Stop fade in and out, while Silence
 * cuts the sound at once.
 */
using UnityEngine;

namespace CalveNor.SyviRex {
    public class Oscillator : GeneratorI {

        public double freq;

        public float clip;
        private double increment;
        public float gain;
        private double phase;
        private double samplingFreq;
        private float targetVolume;
        private float volume;

        /// <summary>
        /// Starts sounding at once, at the output's sample rate.
        /// </summary>
        public Oscillator(double freq, float clip, float gain) {
            this.freq = freq;
            this.clip = clip;
            this.gain = gain;
            samplingFreq = AudioSettings.outputSampleRate;
            targetVolume = 1;
        }

        public void OnAudioFilterRead(float[] data, int channels) {
            if (IsStopped)
                return;

            // Recomputed per buffer, so a change to freq takes effect at the next buffer; 440 Hz
            // at 48000 Hz gives about 0.0576 radians per sample.
            increment = freq * 2 * Mathf.PI / samplingFreq;
            for (int i = 0; i < data.Length; i += channels) {
                // Each sample moves volume 5/samplingFreq of the way to the target, so a fade
                // takes on the order of a second at any sample rate.
                volume = Mathf.Lerp(volume, targetVolume, (float)(5 / samplingFreq));

                data[i] += (float)Mathf.Clamp(gain * Mathf.Sin((float)phase) * volume, -clip, clip);
                // if available, assume stereo and copy this channel's data into the
                // second channel.
                if (channels == 2)
                    data[i + 1] = data[i];
                phase += increment;
            }
        }

        public void Stop() {
            targetVolume = 0;
        }

        public void Start() {
            targetVolume = 1;
        }

        // Stops at once, without the fade.
        public void Silence() {
            targetVolume = 0;
            volume = 0;
        }

        /// <summary>
        /// True only once volume is exactly zero, which Silence reaches at once.
        /// </summary>
        public bool IsStopped => targetVolume == 0 && volume == 0;
    }
}

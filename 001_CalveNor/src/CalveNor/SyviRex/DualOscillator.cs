namespace CalveNor.SyviRex {
    public class DualOscillator : GeneratorI {
        public Oscillator osc1;
        public Oscillator osc2;
        public int id;

        /// <summary>
        /// Only osc1 is rendered; osc2 takes no part in output or stopping here.
        /// </summary>
        public void OnAudioFilterRead(float[] data, int channels) {
            osc1.OnAudioFilterRead(data, channels);
        }

        public void Stop() {
            osc1.Stop();
        }

        public bool IsStopped => osc1.IsStopped;
    }
}

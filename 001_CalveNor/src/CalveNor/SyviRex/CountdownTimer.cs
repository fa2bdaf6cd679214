namespace CalveNor.SyviRex
{
    /// <summary>
    /// T needs a parameterless constructor so the countdown can create its own timer.
    /// </summary>
    public class CountdownTimer<T> where T : TimerI, new()
    {
        private T timer;
        private int timeLimitMs;

        public int Limit => 0;

        /// <summary>
        /// The default value for newLimit is -1.
        /// </summary>
        public void Reset(int newLimit = -1)
        {
        }

        public bool Finished => false;
    }
}

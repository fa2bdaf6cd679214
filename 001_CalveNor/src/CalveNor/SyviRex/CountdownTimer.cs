/*
 * Tells whether a millisecond limit has passed since construction or the last Reset, reading
 * elapsed milliseconds from a timer of type T that it creates itself and restarts on each Reset.
 */
namespace CalveNor.SyviRex
{
    public class CountdownTimer<T> where T : TimerI, new()
    {
        private T timer;
        private int timeLimitMs;

        public CountdownTimer(int timeLimitMs)
        {
            timer = new T();
            this.timeLimitMs = timeLimitMs;
        }

        public int Limit => timeLimitMs;

        public void Reset(int newLimit = -1)
        {
            // A negative limit keeps the current one.
            if (newLimit >= 0)
                timeLimitMs = newLimit;
            timer.Reset();
        }

        public bool Finished => timer.Ms >= timeLimitMs;
    }
}

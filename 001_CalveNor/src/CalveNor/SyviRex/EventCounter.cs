namespace CalveNor.SyviRex
{
  /// <summary>
  /// Tracks how many events have happened and the timing of the most recent ones.
  /// </summary>
  public class EventCounter
  {
    public int Count { get; private set; }
    public Timer LastTime { get; private set; }

    private RollingWindow<Timer> lastTimes;

    public EventCounter(int numRecentTimesKept = 10) {
      lastTimes = new RollingWindow<Timer>(numRecentTimesKept);
    }

    // Events per key since the app started; nothing here is saved.
    private readonly System.Collections.Generic.Dictionary<string, int> keyCountsInSession = new();

    public void AddEvent(string key = null) {
      Count++;
      LastTime = new Timer();
      lastTimes.Add(LastTime);
      if (key != null)
        keyCountsInSession[key] = KeyCounterInSession(key) + 1;
    }

    public int KeyCounterInSession(string key) {
      return keyCountsInSession.TryGetValue(key, out int n) ? n : 0;
    }

    public long LastTimeMsOrMax {
      get {
        return LastTime?.Ms ?? long.MaxValue;
      }
    }

    /// <summary>
    /// n counts back from the latest recorded event.
    /// </summary>
    public long TimeMsOrMaxForNBack(int n) {
      // n = 0 is the latest event; events older than the kept window read as never.
      Timer[] times = lastTimes.ToArray();
      return n < times.Length ? times[times.Length - 1 - n].Ms : long.MaxValue;
    }
  }
}

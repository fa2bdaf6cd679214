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

    public void AddEvent() {
    }

    public long LastTimeMsOrMax {
      get {
        return 0;
      }
    }

    /// <summary>
    /// n counts back from the latest recorded event.
    /// </summary>
    public long TimeMsOrMaxForNBack(int n) {
      return 0;
    }
  }
}

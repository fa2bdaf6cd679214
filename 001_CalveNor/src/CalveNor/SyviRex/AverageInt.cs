/*
 * Keeps running totals of integers with their count; the average is 0 when nothing was added, and
 * Add(3) then Add(4) gives 3.5.
 */
#region


#endregion

namespace CalveNor.SyviRex
{
    public class AverageInt
    {
        public int total, n;
        public void Add(int v) { total += v; n++; }
        public double Average => n == 0 ? 0 : (double) total / n;
        public double GetAverage() => Average;
    }

    public class AverageInt64
    {
        public long total;
        public int n;
        public void Add(long v) { total += v; n++; }
        public double Average => n == 0 ? 0 : (double) total / n;
        public double GetAverage() { return Average; }
    }
}

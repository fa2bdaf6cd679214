using System;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Smallest, largest and average of the values processed; the average is sum over units, so a
    /// merged set weighs each side by its units.
    /// </summary>
    public class MinMaxAvDouble
    {
        public double min, max, av, sum, units;
        public int count;

        public void Process(double val)
        {
            min = count == 0 ? val : Math.Min(min, val);
            max = count == 0 ? val : Math.Max(max, val);
            sum += val;
            units += 1;
            count++;
            av = sum / units;
        }

        public void Process(MinMaxAvDouble other)
        {
            min = count == 0 ? other.min : Math.Min(min, other.min);
            max = count == 0 ? other.max : Math.Max(max, other.max);
            sum += other.sum;
            units += other.units;
            count += other.count;
            av = sum / units;
        }
    }

    public partial class MultiStats
    {
        // e.g. "1.00 < 2.50 < 4.00 (n=3)"
        private static string MinMaxAv(MinMaxAvDouble mm, string fmt)
        {
            return mm.min.ToString(fmt) + " < " + mm.av.ToString(fmt) + " < " + mm.max.ToString(fmt) + " (n=" + mm.count + ")";
        }
    }
}

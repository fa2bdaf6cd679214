using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.SyviRex
{
    /// <summary>
    /// Keeps the last n values, each passed through weigh(previous value, new value) before it is
    /// kept; the first value is weighed against 0.
    /// </summary>
    public class WeightedAverage
    {
        private readonly RollingWindow<double> window;
        private readonly Func<double, double, double> weigh;
        private double previous;

        public WeightedAverage(int n, Func<double, double, double> weigh)
        {
            window = new RollingWindow<double>(n);
            this.weigh = weigh;
        }

        public void Append(double value)
        {
            window.Add(weigh(previous, value));
            previous = value;
        }

        /// <summary>
        /// Zero before anything was appended.
        /// </summary>
        public double AverageLastNSeconds => window.Count == 0 ? 0 : window.queue.Average();
    }
}

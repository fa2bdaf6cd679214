/*
 * Keeps the latest values in a first-in first-out window and keeps a running sum over it, so each
 * new value costs one addition and at most one subtraction. The list extension turns a sequence
 * into the average at each step.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.SyviRex {
    public class RollingWindow<T> {
        public Queue<T> queue;

        private int windowSize;
        public int WindowSize => windowSize;

        public int Count => queue.Count;

        public RollingWindow(int windowSize) {
            this.windowSize = windowSize;
            queue = new Queue<T>();
        }

        /// <summary>
        /// newestFirst is in the order Snapshot gives; only the newest windowSize items are kept.
        /// </summary>
        public RollingWindow(int windowSize, IEnumerable<T> newestFirst) : this(windowSize) {
            // Example: window 3 with newestFirst [5,4,3,2] keeps 5,4,3 and enqueues 3,4,5, so
            // Snapshot gives back [5,4,3].
            foreach (var item in newestFirst.Take(windowSize).Reverse())
                queue.Enqueue(item);
        }

        public T Enqueue(T item) => Add(item);

        /// <summary>
        /// The items from the newest to the oldest.
        /// </summary>
        public T[] Snapshot => queue.Reverse().ToArray();

        /// <summary>
        /// No trimming: the queue can grow past windowSize, and a later Add drops only one item.
        /// </summary>
        public void JustAdd(T item) {
            queue.Enqueue(item);
        }

        public T Add(T item) {
            queue.Enqueue(item);

            // The default returned when nothing is evicted cannot be told apart from a real
            // default item; the ref overload reports eviction separately.
            if (queue.Count > windowSize)
                return queue.Dequeue();
            else
                return default;
        }

        public bool Add(T item, ref T poppedItem) {
            queue.Enqueue(item);

            if (queue.Count > windowSize) {
                poppedItem = queue.Dequeue();
                return true;
            } else {
                return false;
            }
        }

        public T[] ToArray() { 
            return queue.ToArray();
        }
    }

    public class RollingAverage {
        RollingWindow<double> rollingWindow;
        double total;

        /// <summary>
        /// Without a size the window holds every value added.
        /// </summary>
        public RollingAverage(int windowSize = int.MaxValue) {
            rollingWindow = new RollingWindow<double>(windowSize);
        }

        public int WindowSize => rollingWindow.WindowSize;

        public int Count => rollingWindow.Count;

        /// <summary>
        /// Returns the window's sum, not its average; with window 2, adding 1, 2, 3 returns 1, 3,
        /// then 6 - 1 = 5.
        /// </summary>
        public double Add(double item) {
            total += item;
            double removing = 0;
            if (rollingWindow.Add(item, ref removing)) {
                total -= removing;
            }
           
            return total;
        }

        /// <summary>
        /// With no values this is 0/0, which is NaN.
        /// </summary>
        public double Average => total / rollingWindow.Count;
    }

    public static class RollingAverageListExtensions {
        /// <summary>
        /// rollingAverageWindowSize is passed to the RollingAverage it creates.
        /// </summary>
        public static List<double> RollingAverage(this IEnumerable<double> sequence, int rollingAverageWindowSize) {
            // One average per input, so the result has the sequence's length; early entries
            // average fewer values while the window fills.
            var averageDifficultyByWindow = new List<double>();
            var rollingAverageCalc = new RollingAverage(rollingAverageWindowSize);
            foreach (var d in sequence) {
                rollingAverageCalc.Add(d);
                var avg = rollingAverageCalc.Average;
                averageDifficultyByWindow.Add(avg);
            }

            return averageDifficultyByWindow;
        }
    }
}

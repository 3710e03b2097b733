using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Holds the levels and raises Updated when a calculation sets them; gray is set midway.
    /// Nothing is calculated before an image has given statistics.
    /// </summary>
    public abstract class AutoRangeCalculatorBase : IAutoRangeCalculatorEditor
    {
        public double BlackLevel { get; private set; }

        public double WhiteLevel { get; private set; }

        public double GrayLevel { get; private set; }

        public event EventHandler Updated;

        public void Calculate(IStats stats, IHistogram histogram)
        {
            if (stats == null || histogram == null || stats.Count == 0)
            {
                return;
            }
            double black, white;
            Calculate(stats, histogram, out black, out white);
            BlackLevel = Math.Max(0, Math.Min(black, ushort.MaxValue - 2));
            WhiteLevel = Math.Min(ushort.MaxValue, Math.Max(white, BlackLevel + 2));
            GrayLevel = (BlackLevel + WhiteLevel) / 2;
            Updated?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void Calculate(IStats stats, IHistogram histogram, out double black, out double white);

        /// <summary>
        /// The level below which the given fraction of the pixels lie.
        /// </summary>
        protected static double Percentile(IHistogram histogram, double fraction)
        {
            var buckets = histogram.Buckets;
            long total = 0;
            foreach (var count in buckets)
            {
                total += count;
            }
            long sum = 0;
            for (var i = 0; i < buckets.Length; i++)
            {
                sum += buckets[i];
                if (sum >= fraction * total)
                {
                    return i * histogram.BucketSize;
                }
            }
            return (buckets.Length - 1) * histogram.BucketSize;
        }
    }
}

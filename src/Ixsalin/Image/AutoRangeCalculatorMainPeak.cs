using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Black two standard deviations below the histogram's main peak (not below the minimum), white
    /// ten times that distance above the peak.
    /// </summary>
    public class AutoRangeCalculatorMainPeak : AutoRangeCalculatorBase
    {
        protected override void Calculate(IStats stats, IHistogram histogram, out double black, out double white)
        {
            var peak = histogram.MaxBucket() * histogram.BucketSize;
            black = System.Math.Max(stats.Min, peak - 2 * stats.SD);
            white = peak + 10 * (peak - black + histogram.BucketSize);
        }
    }
}

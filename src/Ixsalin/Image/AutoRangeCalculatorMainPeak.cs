using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Black at the start of the histogram's main peak, white as far above the peak as the peak is
    /// above black, times ten.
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

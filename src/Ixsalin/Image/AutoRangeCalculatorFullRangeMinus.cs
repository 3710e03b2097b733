using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The full range less the darkest and brightest 0.1% of the pixels.
    /// </summary>
    public class AutoRangeCalculatorFullRangeMinus : AutoRangeCalculatorBase
    {
        protected override void Calculate(IStats stats, IHistogram histogram, out double black, out double white)
        {
            black = Percentile(histogram, 0.001);
            white = Percentile(histogram, 0.999);
        }
    }
}

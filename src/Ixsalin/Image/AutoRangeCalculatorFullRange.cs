using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Black at the image's minimum and white at its maximum.
    /// </summary>
    public class AutoRangeCalculatorFullRange : AutoRangeCalculatorBase
    {
        protected override void Calculate(IStats stats, IHistogram histogram, out double black, out double white)
        {
            black = stats.Min;
            white = stats.Max;
        }
    }
}

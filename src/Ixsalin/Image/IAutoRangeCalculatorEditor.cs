using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// An automatic range calculator that works its levels out from an image's statistics and
    /// histogram.
    /// </summary>
    public interface IAutoRangeCalculatorEditor : IAutoRangeCalculator
    {
        void Calculate(IStats stats, IHistogram histogram);
    }
}

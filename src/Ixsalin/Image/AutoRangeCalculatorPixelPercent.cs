using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// White leaves the brightest whitePerMille tenths of a percent of the pixels saturated, black
    /// leaves blackPercent percent of them at black.
    /// </summary>
    public class AutoRangeCalculatorPixelPercent : AutoRangeCalculatorBase
    {
        public AutoRangeCalculatorPixelPercent(double whitePerMille, double blackPercent)
        {
            this.whiteFraction = whitePerMille / 1000;
            this.blackFraction = blackPercent / 100;
        }

        protected override void Calculate(IStats stats, IHistogram histogram, out double black, out double white)
        {
            black = Percentile(histogram, blackFraction);
            white = Percentile(histogram, 1 - whiteFraction);
        }

        private double whiteFraction;
        private double blackFraction;
    }
}

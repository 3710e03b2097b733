using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Black and white NmrSD standard deviations either side of the mean, kept inside the image's
    /// own range when BoundToRange is set.
    /// </summary>
    public class AutoRangeCalculatorMeanSD : AutoRangeCalculatorBase
    {
        public AutoRangeCalculatorMeanSD()
        {
            NmrSD = SmartRangeDouble.CreateLinear(0.1, 10, 2.5, 0.1);
            BoundToRange = new SmartHandler<bool>(true);
        }

        public ISmartRangeDouble NmrSD { get; private set; }

        public ISetableSmartHandler<bool> BoundToRange { get; private set; }

        protected override void Calculate(IStats stats, IHistogram histogram, out double black, out double white)
        {
            var spread = NmrSD.Value.Value * stats.SD;
            black = stats.Mean - spread;
            white = stats.Mean + spread;
            if (BoundToRange.Value)
            {
                black = System.Math.Max(black, stats.Min);
                white = System.Math.Min(white, stats.Max);
            }
        }
    }
}

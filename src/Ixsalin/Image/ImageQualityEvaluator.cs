using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Splits the stars of a frame into regular and irregular ones. A star is regular when its box
    /// is close to square and its first and last rows are centred alike, so it is neither
    /// elongated nor trailed.
    /// </summary>
    public class ImageQualityEvaluator
    {
        private const double MinAspect = 0.7;

        /// <summary>
        /// Lowest share of regular stars, in percent, that is not rejected.
        /// </summary>
        public double RejectionLevel { get; set; }

        public ImageQuality Evaluate(IArray<IImageStar> stars, out IImageQualityEvaluatorIntermediateResults intermediate)
        {
            var results = new IntermediateResults();
            foreach (var star in stars)
            {
                double aspect = (Math.Min(star.Width, star.Height) + 1.0) / (Math.Max(star.Width, star.Height) + 1.0);
                double shift = Math.Abs(star.XEnd - star.XStart);
                if (aspect >= MinAspect && shift <= Math.Max(1.0, 0.5 * star.Width))
                {
                    results.Regular.Add(star, false);
                }
                else
                {
                    results.Irregular.Add(star, false);
                }
            }

            intermediate = results;
            int count = stars.Count;
            double value = count == 0 ? 0 : 100.0 * results.Regular.Count / count;
            return new ImageQuality(value, value < this.RejectionLevel);
        }

        private class IntermediateResults : IImageQualityEvaluatorIntermediateResults
        {
            public SimpleArray<IImageStar> Regular = new SimpleArray<IImageStar>();
            public SimpleArray<IImageStar> Irregular = new SimpleArray<IImageStar>();

            public IArray<IImageStar> RegularStars
            {
                get { return this.Regular; }
            }

            public IArray<IImageStar> IrregularStars
            {
                get { return this.Irregular; }
            }
        }
    }
}

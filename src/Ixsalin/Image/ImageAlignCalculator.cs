using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Shared align calculators. NoMovement always succeeds with no shift and no rotation.
    /// </summary>
    public class ImageAlignCalculator : IImageAlignCalculator
    {
        private static ImageAlignCalculator noMovement = new ImageAlignCalculator();

        public static IImageAlignCalculator NoMovement
        {
            get
            {
                return noMovement;
            }
        }

        public void Reset()
        {
        }

        public bool Calculate(IImage a, IImage b, out IImageAlignParameters parameters, out IImageAlignCalculatorItermediateResults intermediate, IArray<IImageStar> starsA, IArray<IImageStar> starsB)
        {
            parameters = new ImageAlignParameters(DPoint2D.Zero, 0, new Point2D(0, 0));
            intermediate = new ImageAlignCalculatorItermediateResults();
            return true;
        }
    }
}

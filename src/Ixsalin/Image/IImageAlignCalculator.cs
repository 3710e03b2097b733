using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Finds how image b lies on image a. Stars may be passed in when already extracted; null
    /// lets the calculator extract them.
    /// </summary>
    public interface IImageAlignCalculator
    {
        void Reset();

        bool Calculate(IImage a, IImage b, out IImageAlignParameters parameters, out IImageAlignCalculatorItermediateResults intermediate, IArray<IImageStar> starsA, IArray<IImageStar> starsB);
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageQualityEvaluatorIntermediateResults
    {
        IArray<IImageStar> RegularStars { get; }

        IArray<IImageStar> IrregularStars { get; }
    }
}

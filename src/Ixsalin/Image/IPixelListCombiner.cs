using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Merges a new frame into a float accumulator, aligned and combined by the given parameters.
    /// </summary>
    public interface IPixelListCombiner
    {
        void Combine(IFloatPointer stack, IUShortPointer pixels, IStats stackStats, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters);
    }
}

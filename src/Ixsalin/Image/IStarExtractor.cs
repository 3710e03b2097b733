/*
 * Contract for turning one frame's pixels into a list of detected stars.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IStarExtractor
    {
        IArray<IImageStar> ExtractStars(IPixelList pixels);
    }
}

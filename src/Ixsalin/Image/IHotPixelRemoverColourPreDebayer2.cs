using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Removes hot pixels from the raw Bayer mosaic in place before debayering.
    /// </summary>
    public interface IHotPixelRemoverColourPreDebayer2
    {
        void RemoveHotPixels(IUShortPointer pixels, int width, int height);
    }
}

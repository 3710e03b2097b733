using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPermanentHotPixelResults
    {
        IArray<PermanentHotPixel> HotPixels { get; }
    }
}

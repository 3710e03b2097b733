using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Pixel indexes (y * width + x) of the hot pixels stored for a camera.
    /// </summary>
    public interface IPermanentHotPixelList
    {
        IArray<int> Pixels { get; }
    }
}

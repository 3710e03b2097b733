using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PermanentHotPixelResults : IPermanentHotPixelResults
    {
        public PermanentHotPixelResults(IArray<PermanentHotPixel> hotPixels)
        {
            this.HotPixels = hotPixels;
        }

        public IArray<PermanentHotPixel> HotPixels { get; private set; }
    }
}

/*
 * Implements IHotPixelRemoverColourPreDebayer2 with a constructor and RemoveHotPixels that do
 * nothing, so the pixel buffer stays unchanged.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelRemoverColourPreDebayer2Empty : IHotPixelRemoverColourPreDebayer2
    {
        public HotPixelRemoverColourPreDebayer2Empty()
        {
                
        }
        public void RemoveHotPixels(IUShortPointer pixels, int width, int height)
        {
            
        }
    }
}

/*
 * Implements IHotPixelRemoverMono with a RemoveHotPixels that leaves the image unchanged.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelRemoverMonoNone : IHotPixelRemoverMono
    {
        public HotPixelRemoverMonoNone()
        {

        }
        public void RemoveHotPixels(IPixelList image)
        {

        }
    }
}

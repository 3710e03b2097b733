using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PermanentHotPixelList : IPermanentHotPixelList
    {
        public static readonly PermanentHotPixelList Empty = new PermanentHotPixelList(SimpleArray<int>.Empty, 0, 0);

        public PermanentHotPixelList(IArray<int> pixels, int width, int height)
        {
            this.Pixels = pixels;
            this.Width = width;
            this.Height = height;
        }

        public IArray<int> Pixels { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A pixel list held in a managed array.
    /// </summary>
    public class PixelList : PixelListBase
    {
        public PixelList()
            : this(new ushort[0], 0, 0)
        {
        }

        public PixelList(int width, int height)
            : this(new ushort[width * height], width, height)
        {
        }

        public PixelList(ushort[] pixels, int width, int height)
        {
            this.pixels = pixels;
            Width = width;
            Height = height;
        }

        public override ushort[] RawArray => pixels;

        /// <summary>
        /// Keeps the array when the pixel count is unchanged.
        /// </summary>
        public override void SetPixels(int width, int height)
        {
            if (pixels.Length != width * height)
            {
                pixels = new ushort[width * height];
            }
            Width = width;
            Height = height;
        }

        public override IUShortPointer CreatePixelPointer()
        {
            return new SafeUShortPointer(pixels);
        }

        public override IBytePointer CreateBytesPointer()
        {
            return new SafeBytePointer(pixels);
        }

        private ushort[] pixels;
    }
}

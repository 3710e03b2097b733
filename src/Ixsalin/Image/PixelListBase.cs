using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// What every pixel list computes from its pixel pointer: statistics, histograms, copies.
    /// </summary>
    public abstract class PixelListBase : IPixelListEditor
    {
        public int Width { get; protected set; }

        public int Height { get; protected set; }

        public int NmrPixel => Width * Height;

        public abstract ushort[] RawArray { get; }

        public abstract void SetPixels(int width, int height);

        public abstract IUShortPointer CreatePixelPointer();

        public abstract IBytePointer CreateBytesPointer();

        public unsafe ushort this[int x, int y]
        {
            get
            {
                using (var pointer = CreatePixelPointer())
                {
                    return pointer.Pointer[y * Width + x];
                }
            }
        }

        public unsafe IStats Stats
        {
            get
            {
                var stats = new Stats();
                using (var pointer = CreatePixelPointer())
                {
                    var p = pointer.Pointer;
                    var n = NmrPixel;
                    for (var i = 0; i < n; i++)
                    {
                        stats.AddData(p[i]);
                    }
                }
                return stats;
            }
        }

        public IHistogram Histogram => ReducedHistogram(0);

        public IHistogram ReducedHistogram(double margin, bool ignoreZero = false)
        {
            var histogram = new Histogram();
            if (NmrPixel == 0)
            {
                return histogram;
            }
            using (var pointer = CreatePixelPointer())
            {
                histogram.AddSelectedData(pointer, Width, Height, (int)(Width * margin), (int)(Height * margin), ignoreZero);
            }
            return histogram;
        }

        public ushort[] ClonePixels()
        {
            var pixels = new ushort[NmrPixel];
            CopyTo(pixels);
            return pixels;
        }

        public unsafe void CopyFrom(IPixelList pixels)
        {
            SetPixels(pixels.Width, pixels.Height);
            using (var from = pixels.CreatePixelPointer())
            using (var to = CreatePixelPointer())
            {
                System.Buffer.MemoryCopy(from.Pointer, to.Pointer, 2L * NmrPixel, 2L * NmrPixel);
            }
        }

        protected unsafe void CopyTo(ushort[] pixels)
        {
            using (var from = CreatePixelPointer())
            {
                fixed (ushort* to = pixels)
                {
                    System.Buffer.MemoryCopy(from.Pointer, to, 2L * pixels.Length, 2L * NmrPixel);
                }
            }
        }
    }
}

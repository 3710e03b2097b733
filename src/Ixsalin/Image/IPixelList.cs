using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A plane of 16-bit pixels, Width by Height, row by row.
    /// </summary>
    public interface IPixelList
    {
        int Width { get; }

        int Height { get; }

        int NmrPixel { get; }

        ushort this[int x, int y] { get; }

        /// <summary>
        /// The pixel values; a list held outside managed memory gives a copy.
        /// </summary>
        ushort[] RawArray { get; }

        IStats Stats { get; }

        IHistogram Histogram { get; }

        /// <summary>
        /// Histogram of the pixels inside a margin of the given fraction of width and height.
        /// </summary>
        IHistogram ReducedHistogram(double margin, bool ignoreZero = false);

        ushort[] ClonePixels();

        IUShortPointer CreatePixelPointer();

        IBytePointer CreateBytesPointer();
    }
}

using System;
using System.Runtime.InteropServices;

namespace Ixsalin.Image
{
    /// <summary>
    /// Copies and reshapes pixel arrays.
    /// </summary>
    public static class PixelListHelper
    {
        /// <summary>
        /// Copies n 16-bit pixels out of an unmanaged buffer.
        /// </summary>
        public static ushort[] MakeUShortCopy(IntPtr buffer, int n)
        {
            var values = new short[n];
            Marshal.Copy(buffer, values, 0, n);
            var pixels = new ushort[n];
            Buffer.BlockCopy(values, 0, pixels, 0, 2 * n);
            return pixels;
        }

        public static ushort[] MakeCopy(ushort[] pixels, int n)
        {
            var copy = new ushort[n];
            Array.Copy(pixels, copy, n);
            return copy;
        }

        /// <summary>
        /// Drops the last widthModulo columns and heightModulo rows, giving newWidth by newHeight.
        /// </summary>
        public static ushort[] ReduceSize(ushort[] pixels, int newWidth, int newHeight, int widthModulo, int heightModulo)
        {
            var oldWidth = newWidth + widthModulo;
            var reduced = new ushort[newWidth * newHeight];
            for (var y = 0; y < newHeight; y++)
            {
                Array.Copy(pixels, y * oldWidth, reduced, y * newWidth, newWidth);
            }
            return reduced;
        }

        /// <summary>
        /// Puts the three planes back into one Bayer mosaic (red at even x and y, blue at odd x and
        /// y, green elsewhere, after the Bayer offsets), the layout a colour frame is read in.
        /// </summary>
        public static ushort[] CreateMono(IPixelList red, IPixelList green, IPixelList blue, int xBayerOffset = 0, int yBayerOffset = 0)
        {
            var width = red.Width;
            var height = red.Height;
            var r = red.RawArray;
            var g = green.RawArray;
            var b = blue.RawArray;
            var mosaic = new ushort[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var i = y * width + x;
                    var odd = ((x + xBayerOffset) & 1) + ((y + yBayerOffset) & 1);
                    mosaic[i] = odd == 1 ? g[i] : ((y + yBayerOffset) & 1) == 0 ? r[i] : b[i];
                }
            }
            return mosaic;
        }
    }
}

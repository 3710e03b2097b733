using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Maps each 16-bit value to a display level: 0 at black and below, full at white and above,
    /// and in between a curve that puts gray at half. An offset and a scale, when set, are applied to
    /// each value first.
    /// </summary>
    public class LookupTableStandard
    {
        public void Set(IPixelStretcherInfo stretcher)
        {
            SetAll(stretcher, 0, 1);
        }

        public void SetAll(IPixelStretcherInfo stretcher, int offset, double scale)
        {
            double black = stretcher.Black;
            double range = Math.Max(1, stretcher.White - black);
            var grayFraction = Math.Min(0.999, Math.Max(0.001, (stretcher.Gray - black) / range));
            var power = Math.Log(0.5) / Math.Log(grayFraction);
            for (var i = 0; i < table.Length; i++)
            {
                var t = ((i + offset) * scale - black) / range;
                table[i] = t <= 0 ? 0 : t >= 1 ? 1 : Math.Pow(t, power);
            }
        }

        /// <summary>
        /// Writes every gap-th pixel of every gap-th row to the result.
        /// </summary>
        public unsafe void Apply(IPixelList source, IPixelListEditor result, int gap = 1)
        {
            result.SetPixels(source.Width / gap, source.Height / gap);
            Apply(source, (IPixelList)result, gap);
        }

        public unsafe void Apply(IPixelList source, IPixelList result, int gap = 1)
        {
            using (var from = source.CreatePixelPointer())
            using (var to = result.CreatePixelPointer())
            {
                var p = to.Pointer;
                ForEach(source, gap, from.Pointer, (i, level) => p[i] = (ushort)(level * ushort.MaxValue));
            }
        }

        public unsafe void Apply(IPixelList source, IBytePointer result, int gap = 1)
        {
            Apply(source, result, gap, 0, 1);
        }

        /// <summary>
        /// Writes bytes at offset + stride * i, so one table can fill one channel of interleaved
        /// colour bytes.
        /// </summary>
        public unsafe void Apply(IPixelList source, IBytePointer result, int gap, int offset, int stride)
        {
            using (var from = source.CreatePixelPointer())
            {
                var p = result.Pointer;
                ForEach(source, gap, from.Pointer, (i, level) => p[offset + stride * i] = (byte)(level * byte.MaxValue));
            }
        }

        private unsafe delegate void SetLevel(int i, double level);

        private unsafe void ForEach(IPixelList source, int gap, ushort* pixels, SetLevel set)
        {
            var width = source.Width / gap;
            var height = source.Height / gap;
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    set(y * width + x, table[pixels[y * gap * source.Width + x * gap]]);
                }
            }
        }

        private double[] table = new double[ushort.MaxValue + 1];
    }
}

using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.Extensions
{
    public static class IPixelListHistogramExtender
    {
        /// <summary>
        /// Histogram of the pixels with a border left out: margin is the fraction of the width and
        /// of the height dropped on each side, so 0.1 counts the middle 80% in each direction.
        /// </summary>
        public static IHistogram ReducedHistogram(this IPixelList pixels, double margin, bool ignoreZero = false)
        {
            Histogram histogram = new Histogram();
            using (IUShortPointer pointer = pixels.CreatePixelPointer())
            {
                histogram.AddSelectedData(pointer, pixels.Width, pixels.Height, (int)(pixels.Width * margin), (int)(pixels.Height * margin), ignoreZero);
            }
            return histogram;
        }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Histogram of a pixel list, with buckets DefaultBucketSize values wide.
    /// </summary>
    public class PixelHistogram : Histogram
    {
        public static int DefaultBucketSize = 16;

        public PixelHistogram()
            : base(DefaultBucketSize)
        {
        }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Compares each pixel with the mean of its eight neighbours; a pixel that stands more than
    /// NmrSD image standard deviations above that mean, while its brightest neighbour does not
    /// stand that far above the image mean, takes the neighbour mean.
    /// </summary>
    public class HotPixelRemoverMonoAreaBased : IHotPixelRemoverMono
    {
        private const double NmrSD = 3.0;

        public unsafe void RemoveHotPixels(IPixelList image)
        {
            if (image == null)
            {
                return;
            }

            int width = image.Width;
            int height = image.Height;
            var stats = image.Stats;
            double limit = NmrSD * stats.SD;
            var offsets = new[] { -width - 1, -width, -width + 1, -1, 1, width - 1, width, width + 1 };
            using (var pointer = image.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                for (int y = 1; y < height - 1; ++y)
                {
                    for (int x = 1; x < width - 1; ++x)
                    {
                        int i = y * width + x;
                        int max = 0;
                        int sum = 0;
                        foreach (var offset in offsets)
                        {
                            int value = p[i + offset];
                            sum += value;
                            if (value > max)
                            {
                                max = value;
                            }
                        }

                        double mean = sum / 8.0;
                        if (p[i] - mean > limit && max - stats.Mean < limit)
                        {
                            p[i] = (ushort)mean;
                        }
                    }
                }
            }
        }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Finds single-pixel peaks: pixels above the image mean plus NmrSD standard deviations whose
    /// four direct neighbours are all below that limit. Each takes the mean of those neighbours.
    /// </summary>
    public class HotPixelRemoverMonoFindPeaks : IHotPixelRemoverMono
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
            double limit = stats.Mean + NmrSD * stats.SD;
            using (var pointer = image.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                for (int y = 1; y < height - 1; ++y)
                {
                    for (int x = 1; x < width - 1; ++x)
                    {
                        int i = y * width + x;
                        if (p[i] <= limit)
                        {
                            continue;
                        }

                        if (p[i - 1] > limit || p[i + 1] > limit || p[i - width] > limit || p[i + width] > limit)
                        {
                            continue;
                        }

                        p[i] = (ushort)((p[i - 1] + p[i + 1] + p[i - width] + p[i + width]) / 4);
                    }
                }
            }
        }
    }
}

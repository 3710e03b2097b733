using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Finds the hot pixels of a long dark frame: pixels above the limit whose four direct
    /// neighbours are all below it. A negative limit means the frame mean plus NmrSD standard
    /// deviations.
    /// </summary>
    public class PermanentHotPixelDetector
    {
        private const double NmrSD = 5.0;

        public unsafe IPermanentHotPixelResults FindHotPixels(int limit, IPixelList pixels, int width, int height)
        {
            var stats = pixels.Stats;
            double level = limit < 0 ? stats.Mean + NmrSD * stats.SD : limit;
            var hotPixels = new SimpleArray<PermanentHotPixel>();
            using (var pointer = pixels.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                for (int y = 1; y < height - 1; ++y)
                {
                    for (int x = 1; x < width - 1; ++x)
                    {
                        int i = y * width + x;
                        if (p[i] <= level)
                        {
                            continue;
                        }

                        if (p[i - 1] > level || p[i + 1] > level || p[i - width] > level || p[i + width] > level)
                        {
                            continue;
                        }

                        hotPixels.Add(new PermanentHotPixel(i, p[i]), false);
                    }
                }
            }

            return new PermanentHotPixelResults(hotPixels);
        }
    }
}

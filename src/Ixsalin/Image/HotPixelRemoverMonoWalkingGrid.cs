using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Walks the image in square cells and judges each pixel against its own cell's mean and
    /// standard deviation, so uneven backgrounds do not hide or fake hot pixels. A pixel above the
    /// cell limit whose four direct neighbours are below it takes their mean.
    /// </summary>
    public class HotPixelRemoverMonoWalkingGrid : IHotPixelRemoverMono
    {
        private const int CellSize = 32;
        private const double NmrSD = 4.0;

        public unsafe void RemoveHotPixels(IPixelList image)
        {
            if (image == null)
            {
                return;
            }

            int width = image.Width;
            int height = image.Height;
            using (var pointer = image.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                for (int cellY = 1; cellY < height - 1; cellY += CellSize)
                {
                    int endY = Math.Min(cellY + CellSize, height - 1);
                    for (int cellX = 1; cellX < width - 1; cellX += CellSize)
                    {
                        int endX = Math.Min(cellX + CellSize, width - 1);

                        double sum = 0;
                        double sum2 = 0;
                        int n = 0;
                        for (int y = cellY; y < endY; ++y)
                        {
                            for (int x = cellX; x < endX; ++x)
                            {
                                double value = p[y * width + x];
                                sum += value;
                                sum2 += value * value;
                                ++n;
                            }
                        }

                        double mean = sum / n;
                        double limit = mean + NmrSD * Math.Sqrt(Math.Max(0, sum2 / n - mean * mean));
                        for (int y = cellY; y < endY; ++y)
                        {
                            for (int x = cellX; x < endX; ++x)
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
    }
}

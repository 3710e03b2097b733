using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Measures a star's full width at half maximum: from its brightest pixel, walks out along the
    /// row and the column to where the value falls below halfway between the image mean and the
    /// peak, interpolating between pixels, and averages the two widths.
    /// </summary>
    public static class ImageStarStatsCalculator
    {
        public static unsafe IImageStarStats Calculate(IPixelList pixels, IUShortPointer pointer, IImageStar star)
        {
            // Under one pixel in radius is a hot pixel, as HotPixelFinder counts it, not a star.
            if (star.Radius < 1.0)
            {
                return ImageStarStats.Invalid;
            }

            int width = pixels.Width;
            int height = pixels.Height;
            var p = pointer.Pointer;

            // The brightest pixel within the star's radius is taken as its peak.
            int reach = (int)Math.Ceiling(star.Radius) + 1;
            int cx = (int)star.Position.X;
            int cy = (int)star.Position.Y;
            int peakIndex = -1;
            ushort peak = 0;
            for (int y = Math.Max(0, cy - reach); y <= Math.Min(height - 1, cy + reach); ++y)
            {
                for (int x = Math.Max(0, cx - reach); x <= Math.Min(width - 1, cx + reach); ++x)
                {
                    int i = y * width + x;
                    if (p[i] > peak)
                    {
                        peak = p[i];
                        peakIndex = i;
                    }
                }
            }

            double background = pixels.Stats.Mean;
            if (peakIndex < 0 || peak <= background)
            {
                return ImageStarStats.Invalid;
            }

            double half = Equation.Mid(background, peak);
            int maxSteps = 4 * reach + 10;
            int px = peakIndex % width;
            int py = peakIndex / width;

            double left, right, up, down;
            if (!TryWalk(p, peakIndex, -1, px, maxSteps, half, out left) ||
                !TryWalk(p, peakIndex, 1, width - 1 - px, maxSteps, half, out right) ||
                !TryWalk(p, peakIndex, -width, py, maxSteps, half, out up) ||
                !TryWalk(p, peakIndex, width, height - 1 - py, maxSteps, half, out down))
            {
                return ImageStarStats.Invalid;
            }

            return new ImageStarStats(true, 0.5 * ((left + right) + (up + down)));
        }

        /// <summary>
        /// Distance from the peak, in pixels, at which the profile crosses the half value; false
        /// when it does not within the allowed steps.
        /// </summary>
        private static unsafe bool TryWalk(ushort* p, int start, int offset, int available, int maxSteps, double half, out double distance)
        {
            int steps = Math.Min(available, maxSteps);
            double previous = p[start];
            for (int step = 1; step <= steps; ++step)
            {
                double value = p[start + step * offset];
                if (value < half)
                {
                    distance = step - 1 + (previous - half) / (previous - value);
                    return true;
                }

                previous = value;
            }

            distance = 0;
            return false;
        }
    }
}

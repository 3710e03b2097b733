using System;
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// Synthetic frames and temporary folders for the image tests.
    /// </summary>
    internal static class TestFrames
    {
        public const int Size = 64;

        public static ImageDetails Details(int width = Size, int height = Size, double exposureSecs = 2)
        {
            return new ImageDetails(0, 0, width, height, 1, 1, 3.8, 3.8, TimeSpan.FromSeconds(exposureSecs),
                new DateTime(2026, 12, 13, 21, 0, 0, DateTimeKind.Utc), 0, 0, 120, 30, 2, -10.0, -9.5);
        }

        /// <summary>
        /// A flat background with Gaussian stars of the given sigma and peak at (x, y) pairs.
        /// </summary>
        public static ushort[] StarField(int width, int height, ushort background, double sigma, double peak, params double[] centres)
        {
            var pixels = new ushort[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    double value = background;
                    for (var s = 0; s + 1 < centres.Length; s += 2)
                    {
                        var dx = x - centres[s];
                        var dy = y - centres[s + 1];
                        value += peak * Math.Exp(-(dx * dx + dy * dy) / (2 * sigma * sigma));
                    }
                    pixels[y * width + x] = (ushort)Math.Min(ushort.MaxValue, Math.Round(value));
                }
            }
            return pixels;
        }

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "IxsalinImageTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}

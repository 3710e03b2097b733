namespace Ixsalin.Image
{
    /// <summary>
    /// Bilinear debayer: each plane takes, at every pixel, the mean of the pixels of its colour in
    /// the 3x3 block around it. Red sits at even x and y after the Bayer offsets, blue at odd x and
    /// y, green elsewhere.
    /// </summary>
    public class Debayer : IDebayer
    {
        public static IDebayer Standard { get; } = new Debayer(null);

        public static IDebayer Empty { get; } = new DebayerEmpty();

        /// <summary>
        /// The hot-pixel remover, when given, cleans the four colour sites of each cell first.
        /// </summary>
        public Debayer(IHotPixelRemoverColourPreDebayer hotPixelRemover)
        {
            this.hotPixelRemover = hotPixelRemover;
        }

        public void Perform(ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset, out ushort[] redPixels, out ushort[] greenPixels, out ushort[] bluePixels)
        {
            if (hotPixelRemover != null)
            {
                rawPixels = RemoveHotPixels(rawPixels, width, height);
            }
            var planes = new[] { new ushort[width * height], new ushort[width * height], new ushort[width * height] };
            var sums = new int[3];
            var counts = new int[3];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    sums[0] = sums[1] = sums[2] = 0;
                    counts[0] = counts[1] = counts[2] = 0;
                    for (var yy = System.Math.Max(0, y - 1); yy <= System.Math.Min(height - 1, y + 1); yy++)
                    {
                        for (var xx = System.Math.Max(0, x - 1); xx <= System.Math.Min(width - 1, x + 1); xx++)
                        {
                            var colour = GetColour(xx + xBayerOffset, yy + yBayerOffset);
                            sums[colour] += rawPixels[yy * width + xx];
                            counts[colour]++;
                        }
                    }
                    for (var c = 0; c < 3; c++)
                    {
                        planes[c][y * width + x] = counts[c] == 0 ? (ushort)0 : (ushort)(sums[c] / counts[c]);
                    }
                }
            }
            redPixels = planes[0];
            greenPixels = planes[1];
            bluePixels = planes[2];
        }

        /// <summary>
        /// 0 red, 1 green, 2 blue.
        /// </summary>
        private static int GetColour(int x, int y)
        {
            return (x & 1) + (y & 1);
        }

        /// <summary>
        /// Hands the red, first green, second green and blue sites as half-size planes to the
        /// remover and puts the cleaned planes back into a copy of the frame.
        /// </summary>
        private ushort[] RemoveHotPixels(ushort[] rawPixels, int width, int height)
        {
            var halfWidth = width / 2;
            var halfHeight = height / 2;
            var sites = new PixelList[4];
            for (var i = 0; i < 4; i++)
            {
                sites[i] = new PixelList(halfWidth, halfHeight);
            }
            for (var y = 0; y < 2 * halfHeight; y++)
            {
                for (var x = 0; x < 2 * halfWidth; x++)
                {
                    sites[2 * (y & 1) + (x & 1)].RawArray[(y / 2) * halfWidth + x / 2] = rawPixels[y * width + x];
                }
            }
            hotPixelRemover.RemoveHotPixels(rawPixels, sites[0], sites[1], sites[2], sites[3]);
            var cleaned = (ushort[])rawPixels.Clone();
            for (var y = 0; y < 2 * halfHeight; y++)
            {
                for (var x = 0; x < 2 * halfWidth; x++)
                {
                    cleaned[y * width + x] = sites[2 * (y & 1) + (x & 1)].RawArray[(y / 2) * halfWidth + x / 2];
                }
            }
            return cleaned;
        }

        private IHotPixelRemoverColourPreDebayer hotPixelRemover;
    }
}

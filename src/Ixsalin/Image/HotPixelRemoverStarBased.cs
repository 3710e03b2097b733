using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Treats the stars smaller than one pixel as hot pixels and replaces each with the mean of
    /// its eight neighbours.
    /// </summary>
    public class HotPixelRemoverStarBased : IHotPixelRemoverMono
    {
        private StarExtractorBasic starExtractor;

        public HotPixelRemoverStarBased()
        {
            this.starExtractor = new StarExtractorBasic();
        }

        public unsafe void RemoveHotPixels(IPixelList image)
        {
            if (image == null)
            {
                return;
            }

            var hotPixels = HotPixelFinder.FindHotPixels(image, this.starExtractor.ExtractStars(image));
            int width = image.Width;
            int height = image.Height;
            using (var pointer = image.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                foreach (var hotPixel in hotPixels)
                {
                    int x = (int)hotPixel.Position.X;
                    int y = (int)hotPixel.Position.Y;
                    if (x < 1 || y < 1 || x >= width - 1 || y >= height - 1)
                    {
                        continue;
                    }

                    int i = y * width + x;
                    int sum = p[i - width - 1] + p[i - width] + p[i - width + 1] + p[i - 1] + p[i + 1] + p[i + width - 1] + p[i + width] + p[i + width + 1];
                    p[i] = (ushort)(sum / 8);
                }
            }
        }
    }
}

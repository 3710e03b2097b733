using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Replaces each listed hot pixel with the mean of its nearest same-colour neighbours on the
    /// row: one pixel away for mono frames, two for a Bayer mosaic.
    /// </summary>
    public class PermanentHotPixelRemover
    {
        private static PermanentHotPixelRemover app = new PermanentHotPixelRemover();

        public static PermanentHotPixelRemover App
        {
            get
            {
                return app;
            }
        }

        public unsafe void RemoveHotPixels(IRawImage rawImage, IArray<int> hotPixels)
        {
            if (hotPixels == null || hotPixels.Count == 0)
            {
                return;
            }

            var pixels = rawImage.Pixels;
            int step = rawImage.Type == ImageType.Colour ? 2 : 1;
            int nmrPixel = pixels.Width * pixels.Height;
            using (var pointer = pixels.CreatePixelPointer())
            {
                var p = pointer.Pointer;
                foreach (var i in hotPixels)
                {
                    if (i - step < 0 || i + step >= nmrPixel)
                    {
                        continue;
                    }

                    p[i] = (ushort)((p[i - step] + p[i + step]) / 2);
                }
            }
        }
    }
}

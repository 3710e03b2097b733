/*
 * Measures the half-flux radius of a single-star image: it subtracts the image mean as background,
 * finds the flux-weighted centroid, then returns the flux-weighted average of Equation.Pythag
 * applied to each pixel's offset from that centroid. A memory-mapped file serves as the float
 * scratch buffer for the background-subtracted pixels, filled once and read by both passes.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HFRCalculator
    {
        /// <summary>
        /// Scratch buffer shared by every call, so calculations on one instance must not overlap.
        /// </summary>
        private IIxsalinMemoryMappedFile mmfFile;

        public HFRCalculator(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {
            this.mmfFile = memoryMappedFileFactory.Create("HFRCalculator");
        }

        public double CalculateForStarImage(IImage image)
        {
            Point2D center;
            return this.CalculateForStarImage(image, out center);
        }

        public unsafe double CalculateForStarImage(IImage image, out Point2D center)
        {
            var stats = image.GetUniStats();

            var width = image.Width();
            var height = image.Height();
            var nmrPixel = image.NmrPixel(); //width * height

            var mean = (float)stats.Mean;

            // Resized to four bytes per pixel on each call, so images of any size reuse the same
            // mapping.
            this.mmfFile.SetSize(nmrPixel * 4); // 4 bytes per float

            using (var datapointer = this.mmfFile.CreateFloatPointer())
            {
                float* data = datapointer.Pointer;

                using (var pixelDataPtr = image.GetMainPixelList().CreatePixelPointer())
                {
                    var pixelData = pixelDataPtr.Pointer;
                    for (int i = 0; i < nmrPixel; ++i)
                    {
                        // Pixels at or below the mean become 0, so only light above background
                        // adds to flux and to the centroid.
                        var val = (float)(pixelData[i] - mean); // strip off background                
                        if (val <= 0)
                        {
                            val = 0.0f;
                        }

                        data[i] = val;
                    }
                }

                // find center of gravity
                int index = 0;
                double flux = 0;
                double xflux = 0;
                double yflux = 0;

                for (int v = 0; v < height; ++v)
                {
                    for (int h = 0; h < width; ++h)
                    {
                        double adu = data[index++];

                        flux += adu;
                        xflux += h * adu;
                        yflux += v * adu;
                    }
                }
                // Pixels are read in row-major order, so h and v are column and row. Example:
                // values 1 at (0, 0) and 3 at (2, 0) give flux 4 and xc = 6 / 4 = 1.5.
                var xc = xflux / flux;
                var yc = yflux / flux;

                center = new Point2D(xc, yc);

                // find hfr centered on that
                index = 0;
                double r = 0.0;
                for (int v = 0; v < height; ++v)
                {
                    for (int h = 0; h < width; ++h)
                    {
                        var adu = data[index++];
                        var rad = Equation.Pythag(h - xc, v - yc);

                        r += rad * adu;
                    }
                }
                return r / flux;
            }
        }
    }
}

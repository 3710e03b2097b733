/*
 * Finds runs of pixels above mean + 2 SD, ignoring a 5-pixel border on every side, and feeds them
 * row by row to a StarCreator whose Stars is returned. Every run is flagged valid and high-valued,
 * so each finished box becomes a star.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarExtractorBasic : IStarExtractor
    {
        private SimpleArray<IImageStar> stars;
        private StarCreator creator;
        private const int PixelMargin = 5;

        public StarExtractorBasic()
        {
            this.stars = new SimpleArray<IImageStar>();
            this.creator = new StarCreator();
        }

        public unsafe IArray<IImageStar> ExtractStars(IPixelList pixels)
        {
            // The pixel pointer is read only inside this block, and the stars are built before it
            // is disposed.
            using (var mmfPointer = pixels.CreatePixelPointer())
            {
                var data = mmfPointer.Pointer;
                var width = pixels.Width;
                var height = pixels.Height;
                var stats = pixels.Stats;

                this.stars.Clear();
                this.creator.Reset();

                // Truncated to ushort so it compares directly with the raw pixel values.
                var limit = (ushort)(stats.Mean + (2 * stats.SD));

                var newWidth = width - PixelMargin;
                var newHeight = height - PixelMargin;

                // Index of pixel (5, 5) in row-major order; width 100 gives 505.
                int i = PixelMargin * (width);
                i += PixelMargin;

                int? start;
                start = null;

                for (int y = PixelMargin; y < newHeight; ++y)
                {
                    for (int x = PixelMargin; x < newWidth; ++x)
                    {
                        var value = data[i];

                        if (value > limit)
                        {
                            if (start == null)
                            {
                                start = x;
                            }
                        }
                        else if (start != null)
                        {
                            creator.AddRegion(y, new StarLineRegion(start.Value, x - 1, true, true));
                            start = null;
                        }

                        ++i;
                    }

                    if (start != null)
                    {
                        creator.AddRegion(y, new StarLineRegion(start.Value, width - 1, true, true));
                        start = null;
                    }

                    this.creator.StartNewLine(y + 1);
                    // Skips the right border of this row and the left border of the next: with
                    // width 100, the row from 505 to 594 is followed by 605.
                    i += 10;
                }

                this.creator.Complete();
                return this.creator.Stars;
            }
        }

    }

}

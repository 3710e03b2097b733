/*
 * Same border-skipping run scan as the basic extractor, but over the managed raw array, and each
 * run also records whether any of its pixels exceeded limitB; StarCreator needs at least one such
 * run in a box before it becomes a star.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarExtractorFineTune : IStarExtractor
    {
        private SimpleArray<IImageStar> stars;
        private StarCreator creator;
        private const int PixelMargin = 5;

        public StarExtractorFineTune()
        {
            this.stars = new SimpleArray<IImageStar>();
            this.creator = new StarCreator();
        }

        public IArray<IImageStar> ExtractStars(IPixelList pixels)
        {
            ushort[] data = pixels.RawArray;

            int width = pixels.Width;
            int height = pixels.Height;
            var stats = pixels.Stats;

            this.stars.Clear();
            this.creator.Reset();

            // Both thresholds are mean + 2 SD; limit decides run membership and limitB the
            // hasHighValues flag.
            var limit = stats.Mean + (2 * stats.SD);
            var limitB = stats.Mean + (2 * stats.SD);

            var newWidth = width - PixelMargin;
            var newHeight = height - PixelMargin;

            int i = PixelMargin * (width); 
            i += PixelMargin;

            int? start;
            start = null;
            // Per-run flag, set by the first pixel above limitB and cleared each time a run is
            // handed to the creator.
            bool hasHighValues = false;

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
                        if (value > limitB && !hasHighValues)
                        {
                            hasHighValues = true;
                        }
                    }
                    else if (start != null)
                    {
                        creator.AddRegion(y, new StarLineRegion(start.Value, x - 1, true, hasHighValues));
                        start = null;
                        hasHighValues = false;
                    }

                    ++i;
                }

                if (start != null)
                {
                    creator.AddRegion(y, new StarLineRegion(start.Value, width - 1, true, hasHighValues));
                    start = null;
                    hasHighValues = false;
                }

                this.creator.StartNewLine(y + 1);
                // Steps over 2 × PixelMargin border pixels, the end of this row and the start of
                // the next.
                i += 10;
            }

            this.creator.Complete();
            return this.creator.Stars;
        }

    }
}

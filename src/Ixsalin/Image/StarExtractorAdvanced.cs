/*
 * Scans every row of the raw pixel array for runs brighter than mean + 2 SD and passes them to a
 * StarCreator, whose Stars is returned. A run is marked invalid when its brightness rises again
 * after falling, so only single-peaked runs can make a valid box.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarExtractorAdvanced : IStarExtractor
    {
        /// <summary>
        /// Where the scan is relative to the current run: outside one, still rising, or past the
        /// peak.
        /// </summary>
        enum PositionInfo
        {
            Below,
            GoingUp,
            GoingDown
        }

        private SimpleArray<ImageStar> stars;
        private StarCreator creator;

        public StarExtractorAdvanced()
        {
            this.stars = new SimpleArray<ImageStar>();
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

            var limit = stats.Mean + (2 * stats.SD);
            int index = 0;

            var po = PositionInfo.Below;
            double lastValue = 0;
            // Set to true only when a run starts and cleared by any rise after the fall, so it
            // tells whether the run had a single peak.
            bool hasBeenOne = true;

            int? start;
            start = null;


            for (int y = 0; y < height; ++y)
            {
                po = PositionInfo.Below;

                for (int x = 0; x < width; ++x)
                {
                    var value = data[index];

                    // Example with limit 40: values 10, 50, 80, 60, 70, 20 start a run at 50, turn
                    // GoingDown at 60, clear hasBeenOne at 70 and close at 20 as an invalid run
                    // over columns 1..4.
                    if (value > limit)
                    {
                        switch (po)
                        {
                            case PositionInfo.Below:
                                start = x;
                                po = PositionInfo.GoingUp;
                                hasBeenOne = true;
                                break;
                            case PositionInfo.GoingUp:
                                if (value < lastValue)
                                {
                                    po = PositionInfo.GoingDown;
                                }
                                break;
                            case PositionInfo.GoingDown:
                                if (value > lastValue)
                                {
                                    hasBeenOne = false;
                                }
                                break;
                        }

                        // lastValue only follows pixels above the limit, and the first pixel of a
                        // run is never compared with it.
                        lastValue = value;
                    }
                    else
                    {
                        if (start != null)
                        {
                            creator.AddRegion(y, new StarLineRegion(start.Value, x - 1, hasBeenOne, true));
                            start = null;
                        }

                        po = PositionInfo.Below;
                    }

                    ++index;
                }

                // A run reaching the right edge is closed here so it does not carry onto the next
                // row.
                if (start != null)
                {
                    creator.AddRegion(y, new StarLineRegion(start.Value, width - 1, hasBeenOne, true));
                    start = null;
                }

                this.creator.StartNewLine(y + 1);
            }

            this.creator.Complete();
            return this.creator.Stars;
        }
    }
}

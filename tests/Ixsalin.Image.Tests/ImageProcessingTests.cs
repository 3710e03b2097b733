using System;
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Image.Tests
{
    public class ImageProcessingTests
    {
        private const int Size = TestFrames.Size;

        [Fact]
        public void HistogramCountsEachLevelAndTheReducedOneLeavesTheMarginOut()
        {
            // A 6-pixel border (10% of 64) at 40000, inside it 2000 pixels at 100 and the rest at 1000.
            var pixels = new ushort[Size * Size];
            int inner = 0;
            for (var y = 0; y < Size; y++)
            {
                for (var x = 0; x < Size; x++)
                {
                    var border = x < 6 || y < 6 || x >= Size - 6 || y >= Size - 6;
                    pixels[y * Size + x] = border ? (ushort)40000 : inner++ < 2000 ? (ushort)100 : (ushort)1000;
                }
            }
            var image = new MonoImage(TestFrames.Details(), new PixelList(pixels, Size, Size));

            var histogram = image.Pixels.Histogram;
            Assert.Equal(16, histogram.BucketSize);
            Assert.Equal(2000, histogram.Buckets[100 / 16]);
            Assert.Equal(52 * 52 - 2000, histogram.Buckets[1000 / 16]);
            Assert.Equal(Size * Size - 52 * 52, histogram.Buckets[40000 / 16]);
            Assert.Equal(96, histogram.StartOfData);
            Assert.Equal(40000, histogram.EndOfData);
            Assert.Equal(100 / 16, histogram.MaxBucket());

            var reduced = image.Pixels.ReducedHistogram(0.1);
            Assert.Equal(0, reduced.Buckets[40000 / 16]);
            Assert.Equal(2000, reduced.Buckets[100 / 16]);
            Assert.Equal(52 * 52 - 2000, reduced.Buckets[1000 / 16]);
        }

        [Fact]
        public void AutoRangeSetsTheStretchAndTheStretchMapsLevelsToDisplay()
        {
            // Levels 1000 to 3000 repeated, so pixel 0 is 1000, pixel 1000 is 2000 and pixel 2000 is 3000.
            var pixels = new ushort[Size * Size];
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (ushort)(1000 + i % 2001);
            }
            var image = new MonoImage(TestFrames.Details(), new PixelList(pixels, Size, Size));
            var filters = new ImageFilters(null);
            var stretcher = filters.PixelStretcher;
            int updates = 0;
            stretcher.ValuesUpdated.Updated += info => updates++;

            // The default type leaves 1% of the pixels black and 5% white.
            stretcher.AutoRange.Value = true;
            stretcher.SetAutoRangeValues(image);
            Assert.InRange(stretcher.White.Value.Value, 2880, 2920);

            stretcher.AutoRangeType.Value = AutoRangeCalculatorType.FullRange;
            stretcher.SetAutoRangeValues(image);
            Assert.Equal(1000, stretcher.Black.Value.Value);
            Assert.Equal(3000, stretcher.White.Value.Value);
            Assert.Equal(2000, stretcher.Gray.Value.Value);
            Assert.True(updates > 0);

            var bytes = new byte[pixels.Length];
            using (var pointer = new SafeBytePointer(bytes))
            {
                new ImageFilterMono().FilterImage(image, pointer, new ImageFilterDetails(filters));
            }
            Assert.Equal(0, bytes[0]);
            Assert.InRange(bytes[1000], 126, 128);
            Assert.Equal(255, bytes[2000]);
            Assert.True(bytes[500] < bytes[1000] && bytes[1000] < bytes[1500]);

            // Back to the default type.
            stretcher.AutoRangeType.Value = AutoRangeCalculatorType.Medium;
            Assert.True(stretcher.AutoRange.Value);
            Assert.InRange(stretcher.Black.Value.Value, 1000, 1040);
            Assert.InRange(stretcher.White.Value.Value, 2880, 2920);

            // A manual change turns auto range off and keeps gray between black and white.
            stretcher.Black.Value.Value = 1500;
            Assert.False(stretcher.AutoRange.Value);
            Assert.InRange(stretcher.Gray.Value.Value, 1501, stretcher.White.Value.Value - 1);
        }

        [Fact]
        public void DebayeringAnRggbPatternGivesItsColours()
        {
            var raw = Rggb(1000, 2000, 3000);

            var live = new Debayer3(new HotPixelRemoverColourPreDebayer2Empty()).CreateImage(
                TestFrames.Details(), BinningInfo.Standard, new PixelList((ushort[])raw.Clone(), Size, Size),
                new PixelList(), new PixelList(), new PixelList());
            var read = new ColourImage(TestFrames.Details(), new PixelList((ushort[])raw.Clone(), Size, Size), Debayer.Standard);

            foreach (var image in new[] { live, read })
            {
                Assert.Equal(Size, image.Details.Width);
                for (var i = 0; i < Size * Size; i += 37)
                {
                    Assert.Equal(1000, image.RedPixels.RawArray[i]);
                    Assert.Equal(2000, image.GreenPixels.RawArray[i]);
                    Assert.Equal(3000, image.BluePixels.RawArray[i]);
                }
            }
        }

        [Fact]
        public void HotPixelsAreRemovedFromMonoAndBayerFrames()
        {
            foreach (var remover in new[] { HotPixelRemoversMono.AreaBased, HotPixelRemoversMono.WalkingGrid, HotPixelRemoversMono.FindPeaks })
            {
                var pixels = WithNoise(Enumerable.Repeat((ushort)1000, Size * Size).ToArray());
                pixels[20 * Size + 30] = 60000;
                var image = new MonoImage(TestFrames.Details(), new PixelList(pixels, Size, Size), remover);
                Assert.InRange(image.Pixels[30, 20], 950, 1050);
                Assert.InRange(image.Pixels[31, 20], 950, 1050);
            }

            // A hot red site in a Bayer frame is cleaned before debayering.
            var raw = WithNoise(Rggb(1000, 2000, 3000));
            raw[20 * Size + 30] = 60000;
            var colour = new Debayer3().CreateImage(
                TestFrames.Details(), BinningInfo.Standard, new PixelList(raw, Size, Size),
                new PixelList(), new PixelList(), new PixelList());
            Assert.InRange(colour.RedPixels[30, 20], 800, 1400);
            Assert.InRange(colour.RedPixels[31, 21], 800, 1400);
        }

        private static ushort[] Rggb(ushort red, ushort green, ushort blue)
        {
            var raw = new ushort[Size * Size];
            for (var y = 0; y < Size; y++)
            {
                for (var x = 0; x < Size; x++)
                {
                    raw[y * Size + x] = (x % 2 == 0 && y % 2 == 0) ? red : (x % 2 == 1 && y % 2 == 1) ? blue : green;
                }
            }
            return raw;
        }

        private static ushort[] WithNoise(ushort[] pixels)
        {
            var random = new Random(1);
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (ushort)(pixels[i] + random.Next(-20, 21));
            }
            return pixels;
        }
    }
}

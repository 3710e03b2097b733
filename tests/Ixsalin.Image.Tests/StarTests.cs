using System;
using Ixsalin.Core;
using Ixsalin.Image;
using Xunit;

namespace Ixsalin.Image.Tests
{
    public class StarTests
    {
        private const int Size = TestFrames.Size;

        /// <summary>
        /// Star centres as (x, y) pairs, enough for the stacker's aligner to match.
        /// </summary>
        private static readonly double[] Centres = { 14.0, 12.0, 48.0, 15.0, 30.0, 28.0, 20.0, 44.0, 46.0, 47.0, 36.0, 16.0 };

        [Fact]
        public void ExtractorFindsASyntheticStarAndFwhmAndHfrFollowItsWidth()
        {
            const double sigma = 2.0;
            var pixels = TestFrames.StarField(Size, Size, 500, sigma, 20000, 32.3, 30.7);
            var image = new MonoImage(TestFrames.Details(), new PixelList(pixels, Size, Size));

            var stars = new StarExtractorBasic().ExtractStars(image.Pixels);
            Assert.Equal(1, stars.Count);
            Assert.InRange(stars[0].Position.X, 31.3, 33.3);
            Assert.InRange(stars[0].Position.Y, 29.7, 31.7);

            var fwhm = new FWHMCalculator().Calculate(image, stars);
            Assert.InRange(fwhm, 2.355 * sigma - 0.7, 2.355 * sigma + 0.7);

            var mmfFactory = new IxsalinMemoryMappedFileFactory("ImageTests");
            try
            {
                var hfr = new HFRCalculator(mmfFactory).CalculateForStarImage(image, out var centre);
                Assert.InRange(hfr, 0.5 * sigma, 2 * sigma);
                Assert.InRange(centre.X, 31.8, 32.8);
                Assert.InRange(centre.Y, 30.2, 31.2);

                var wider = new MonoImage(TestFrames.Details(), new PixelList(TestFrames.StarField(Size, Size, 500, 2 * sigma, 20000, 32.3, 30.7), Size, Size));
                Assert.True(new HFRCalculator(mmfFactory).CalculateForStarImage(wider) > hfr);
                Assert.True(new FWHMCalculator().Calculate(wider, new StarExtractorBasic().ExtractStars(wider.Pixels)) > fwhm);
            }
            finally
            {
                mmfFactory.Shutdown();
            }
        }

        [Fact]
        public void StackerAlignsTwoShiftedFrames()
        {
            var timing = new TestTimingHelper();
            var mmfFactory = new IxsalinMemoryMappedFileFactory("ImageTests");
            var stacker = new AstroImageStacker2(timing, mmfFactory);
            try
            {
                stacker.StackImage.Value = true;
                var shifted = new double[Centres.Length];
                for (var i = 0; i < Centres.Length; i += 2)
                {
                    shifted[i] = Centres[i] + 3;
                    shifted[i + 1] = Centres[i + 1] + 2;
                }

                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, Centres));
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, shifted));

                Assert.Equal(2, stacker.Stats.NmrImages);
                Assert.Equal(0, stacker.Stats.NmrNotStacked);
                var stacked = (IMonoImage)stacker.StackedImage.Value;
                // Aligned, the stars stay whole at the first frame's places and leave no copy
                // where the second frame had them.
                Assert.InRange(stacked.Pixels[30, 28], 18000, 21000);
                Assert.InRange(stacked.Pixels[33, 30], 400, 1500);
            }
            finally
            {
                stacker.Shutdown();
                mmfFactory.Shutdown();
            }
        }

        [Fact]
        public void StackerWeightsEachFrameEqually()
        {
            var timing = new TestTimingHelper();
            var mmfFactory = new IxsalinMemoryMappedFileFactory("ImageTests");
            var stacker = new AstroImageStacker2(timing, mmfFactory);
            try
            {
                stacker.StackImage.Value = true;
                stacker.UseImageAligner.Value = false;
                stacker.PixelCombineType.Value = PixelCombineType.Value;
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, Centres));
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, Centres));
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 1100, 1.2, 20000, Centres));

                // The mean of 500, 500 and 1100.
                Assert.Equal(3, stacker.Stats.NmrImages);
                Assert.InRange(((IMonoImage)stacker.StackedImage.Value).Pixels[5, 30], 690, 710);
            }
            finally
            {
                stacker.Shutdown();
                mmfFactory.Shutdown();
            }
        }

        [Fact]
        public void StackerWithNoFileFactoryStacksInMemory()
        {
            var timing = new TestTimingHelper();
            var stacker = new AstroImageStacker2(timing);
            try
            {
                stacker.StackImage.Value = true;
                stacker.UseImageAligner.Value = false;
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, Centres));
                Stack(stacker, timing, TestFrames.StarField(Size, Size, 500, 1.2, 20000, Centres));

                Assert.Equal(2, stacker.Stats.NmrImages);
                Assert.InRange(((IMonoImage)stacker.StackedImage.Value).Pixels[30, 28], 18000, 21000);
            }
            finally
            {
                stacker.Shutdown();
            }
        }

        private static void Stack(AstroImageStacker2 stacker, TestTimingHelper timing, ushort[] pixels)
        {
            var before = stacker.StackedImage.Value;
            stacker.Update(RawImage.CreateMono(TestFrames.Details(), pixels, BinningInfo.Standard));
            Assert.True(timing.CycleUntil(() => stacker.StackedImage.Value != null && stacker.StackedImage.Value != before, 10000));
        }
    }
}

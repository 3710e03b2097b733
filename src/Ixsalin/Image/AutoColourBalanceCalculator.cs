/*
 * Derives colour balance corrections from an image's red, green and blue histograms, with green's
 * peak as the reference that red and blue are matched to. Each calculator also is the
 * ColourBalanceDetails it fills, so SetFrom resets its own fields and then writes the result into
 * them. AutoColourBalanceCalculators returns one shared instance of each kind, so every caller of
 * the same property sees the same results.
 */
namespace Ixsalin.Image
{
    public class AutoColourBalanceCalculators
    {
        private static AutoColourBalanceCalculatorNone none = new AutoColourBalanceCalculatorNone();
        public static IAutoColourBalanceCalculator None { get { return none; } }
        private static AutoColourBalanceCalculatorAdjustOffset adjustOffset = new AutoColourBalanceCalculatorAdjustOffset();
        public static IAutoColourBalanceCalculator AdjustOffset { get { return adjustOffset; } }
        private static AutoColourBalanceCalculatorAdjustStretch adjustStretch = new AutoColourBalanceCalculatorAdjustStretch();
        public static IAutoColourBalanceCalculator AdjustStretch { get { return adjustStretch; } }
    }

    public class AutoColourBalanceCalculatorNone : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        public void SetFrom(IColourImage image)
        {
            // Ignores the image, null included, and only resets to defaults.
            Reset();
        }
    }

    public class AutoColourBalanceCalculatorAdjustOffset : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        public void SetFrom(IColourImage image)
        {
            // A null image returns before Reset, so the previous offsets stay in place.
            if (image == null)
                return;
            var hr = image.RedPixels.Histogram;
            var hb = image.BluePixels.Histogram;
            var hg = image.GreenPixels.Histogram;
            // Peak brightness is BucketSize times MaxBucket(). For example, 4 × 30 gives 120.
            var refBrightness = hg.BucketSize * hg.MaxBucket();
            var br = hb.BucketSize * hb.MaxBucket();
            var rr = hr.BucketSize * hr.MaxBucket();
            // Reset runs after the histograms are read and before the offsets are set, so green
            // keeps whatever Reset leaves.
            Reset();
            // Offset is green peak minus channel peak. Green 120 and red 100 give RedOffset 20,
            // and a brighter red, such as 140, gives -20.
            RedOffset = refBrightness - rr;
            BlueOffset = refBrightness - br;
        }
    }

    public class AutoColourBalanceCalculatorAdjustStretch : ColourBalanceDetails, IAutoColourBalanceCalculator
    {
        public void SetFrom(IColourImage image)
        {
            // As with offsets, a null image leaves the previous stretches untouched.
            if (image == null)
                return;
            var hr = image.RedPixels.Histogram;
            var hb = image.BluePixels.Histogram;
            var hg = image.GreenPixels.Histogram;
            var refBrightness = hg.BucketSize * hg.MaxBucket();
            var br = hb.BucketSize * hb.MaxBucket();
            var rr = hr.BucketSize * hr.MaxBucket();
            Reset();
            // Ratio of green peak to channel peak. Example: green 120, red 100 gives stretch 1.2.
            // A peak in bucket 0 leaves that channel's stretch at its reset default.
            if (rr != 0)
                RedStretch = ((double)refBrightness) / rr;
            if (br != 0)
                BlueStretch = ((double)refBrightness) / br;
        }
    }
}

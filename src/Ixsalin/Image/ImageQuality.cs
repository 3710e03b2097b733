namespace Ixsalin.Image
{
    /// <summary>
    /// Share of regular (round, untrailed) stars in a frame, in percent, and whether that share
    /// fell below the evaluator's rejection level.
    /// </summary>
    public class ImageQuality
    {
        public ImageQuality(double value, bool isRejected)
        {
            this.Value = value;
            this.IsRejected = isRejected;
        }

        public double Value { get; private set; }

        public bool IsRejected { get; private set; }
    }
}

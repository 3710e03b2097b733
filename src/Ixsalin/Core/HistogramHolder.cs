namespace Ixsalin.Core
{
    public class HistogramHolder : BaseSimpleUpdatable, IHistogram
    {
        IHistogram histogram;
        static int[] empty = new int[0];
        public HistogramHolder() { }
        public void SetHistogram(IHistogram value)
        {
            // Unsubscribing before the switch stops a replaced histogram from triggering this
            // holder's updates. Updated fires once for the swap even when the new value is null.
            if (histogram != null) histogram.Updated -= OnHistogramUpdated; histogram = value;
            if (histogram != null) histogram.Updated += OnHistogramUpdated;
            FireUpdated();
        }
        private void OnHistogramUpdated()
        {
            FireUpdated();
        }
        public int MaxBucket() { int iDisregard; return MaxBucket(out iDisregard); }
        public int MaxBucket(out int value)
        {
            if (histogram != null) return histogram.MaxBucket(out value);
            value = -1; return -1;
        }
        public int MaxBucketValue() { int iDisregard; return MaxBucketValue(out iDisregard); }
        public int MaxBucketValue(out int iMax)
        {
            if (histogram != null) return histogram.MaxBucketValue(out iMax);
            iMax = -1; return -1;
        }
        public bool IsValid { get { return histogram != null && histogram.IsValid; } }
        public int BucketSize { get { if (histogram != null)return histogram.BucketSize; return 1; } }
        public int[] Buckets { get { if (histogram != null)return histogram.Buckets; return empty; } }
        public int StartOfData { get { if (histogram != null) return histogram.StartOfData; return 0; } }
        public int EndOfData { get { if (histogram != null) return histogram.EndOfData; return 0; } }
    }
}

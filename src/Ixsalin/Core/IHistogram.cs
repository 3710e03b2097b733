/*
 * Histogram stored as fixed-size buckets, with a validity flag and the start and end of data.
 * MaxBucket and MaxBucketValue each come as a pair of overloads, and the out form also returns the
 * other figure.
 */
namespace Ixsalin.Core
{
    public interface IHistogram : ISimpleUpdatable
    {
        bool IsValid { get; }
        int BucketSize { get; }
        int[] Buckets { get; }
        int StartOfData { get; }
        int EndOfData { get; }
        int MaxBucket();
        int MaxBucket(out int value);
        int MaxBucketValue();
        int MaxBucketValue(out int iMax);
    }
}

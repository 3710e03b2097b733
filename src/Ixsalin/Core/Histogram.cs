using System;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// Pixel intensity histogram with fixed-width buckets; start, end and maximum bucket are
    /// computed lazily and cached until the data changes.
    /// </summary>
    public class Histogram : BaseSimpleUpdatable, IHistogram
    {
        bool isValid;
        int bucketSize;
        int[] buckets;
        int? startOfData;
        int? endOfData;
        int? iMaxBucket;
        int? maxBucketValue;
        public Histogram(int bucketSize = 16, int nMaxValue = -1)
        {
            this.isValid = false;
            // Zero forces SetBucketSize below to allocate, since a requested size is never equal
            // to it.
            this.bucketSize = 0;
            SetBucketSize(bucketSize, nMaxValue);
        }
        public void Reset()
        {
            // Skips the clear when no data has been added, because the buckets are still all zero.
            if (!isValid)
                return;

            isValid = false;
            int nBuckets = buckets.Length;
            // Cached start, end and max are not cleared here; the callers that add data clear
            // them.
            for (int index = 0; index < nBuckets; ++index)
                buckets[index] = 0;
        }
        /// <summary>
        /// Set the number of values in each bucket.
        /// In the perfect world, bucket width would be the fixed to ushort.MaxValue but this does consume a fair bit of memory. Equally, most systems won't use the full range. Thus, reducing the bucketSize allows use to reduce the memory consumption. Max bucket size is 16.
        /// 
        ///  e.g.
        /// SetBucketSize(2, 4096);
        /// Will give the histogram an entry size of int[(4096/2)+1] which is 2049. As such, and given we'll likely use only 12 bits of the 16 (currently) the majority of the buckets will not be in use
        /// 
        ///  e.g.
        ///  SetBucketSize(4);
        ///  Will give an array of int[(16383 -1)+1] which is 16384. Same again, as buckets are not in use.
        /// 
        ///  e.g.
        ///  SetBucketSize(1);
        ///  Will give an entry of int[65536], as wide range will be needed. 
        /// 
        /// Thus it's likely we'll be using a bucketsize of between 4 and 16.
        /// </summary>
        /// <param name="bucketSize">The number of values in each bucket. Min 1, Max 16.</param>
        /// <param name="nMaxValue">The maximum value of the pixel (65535).</param>
        public void SetBucketSize(int bucketSize, int nMaxValue = -1)
        {
            // Same size again only clears the data, ignoring any new nMaxValue.
            if (this.bucketSize == bucketSize)
            {
                if (bucketSize < 1)
                    return;

                Reset();
                return;
            }
            this.bucketSize = bucketSize;
            // For example the default 65535 with bucket size 16 gives 4096 + 1 = 4097 buckets; the
            // extra bucket holds the top value.
            int size = ((nMaxValue == -1 ? ushort.MaxValue : nMaxValue) / bucketSize) + 1;
            // Changing the size allocates zeroed buckets and clears isValid and the cached
            // start, end and max.
            this.buckets = new int[size];
            this.isValid = false;
            startOfData = null;
            endOfData = null;
            iMaxBucket = null;
        }
        /// <summary>
        /// Combine histograms.
        /// If no histograms, then zero histogram is returned.
        /// If count = 1, then histogram[0] is returned.
        /// Else a new histogram is created and all data is combined.
        /// </summary>
        /// <param name="histograms">The histograms to combine.</param>
        /// <returns>The combined histogram.</returns>
        public static IHistogram CombineHistograms(IArray<IHistogram> histograms)
        {
            int n = histograms.Count;
            if (n == 0)
                return Zero;

            // With one histogram the same instance is returned, not a copy.
            var one = histograms[0];
            if (n == 1)
                return one;

            int length = one.Buckets.Length;
            int size = one.BucketSize;
            for (int index = 1; index < n; ++index)
            {
                if (histograms[index].Buckets.Length != length)
                    throw new ArgumentException("Cannot combine histograms of different sizes");
                if (histograms[index].BucketSize != size)
                    throw new ArgumentException("Cannot combine histograms of different bucket size sizes");

            }
            // The result uses the default maximum, so its bucket count may differ from the inputs;
            // counts copy index for index and a larger input throws.
            Histogram ret = new Histogram(size); // no max value - would be washed out.
            for (int bucketNumber = 0; bucketNumber < length; ++bucketNumber)
            {
                int bucketCount = 0;
                for (int i = 0; i < n; ++i)
                    bucketCount += histograms[i].Buckets[bucketNumber];
                ret.buckets[bucketNumber] = bucketCount;
            }
            ret.isValid = true;

            return ret;
        }
        /// <summary>
        /// Add a value to the correct bucket.
        /// Code is: int bucket = intensity / bucketSize; bucket[bucket]++;
        /// </summary>
        /// <param name="value">The value to add.</param>
        public void AddData(int value)
        {
            // Values past the maximum given at construction index outside the array and throw.
            if (bucketSize == 1)
                this.buckets[value]++;
            else
            {
                int index = value / bucketSize;
                this.buckets[index]++;
            }
            isValid = true;
            // Each add clears the cached statistics so they are recomputed on next read.
            startOfData = null;
            endOfData = null;
            iMaxBucket = null;
            // Fires once per value, which is costly when adding many values one at a time.
            FireUpdated();
        }
        /// <summary>
        /// Add the data from a known area of the image. 
        /// See also AddData.
        /// </summary>
        /// <param name="pointer">Pointer to the image data.</param>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="widthMargin">Left and Right margin. Total width of region to use is width - 2* widthMargin.</param>
        /// <param name="heightMargin">Top and Bottom margin. Total height of the region to use is height - 2 * heightMargin.</param>
        /// <param name="ignoreZero">Set to true to ignore the zero pixels and so filter out background noise.</param>
        public unsafe void AddSelectedData(IUShortPointer pointer, int width, int height, int widthMargin, int heightMargin, bool ignoreZero = false)
        {
            try
            {
                // Replaces rather than accumulates: existing counts are cleared before the native
                // call fills the buckets.
                Reset();
                using (SafeIntPointer histoPointer = new SafeIntPointer(buckets))
                {
                    IxsalinFastFuncWrapper.IxsalinFastPixelHistogramMarginCalculate(bucketSize, width, height,
                        widthMargin, heightMargin, pointer.Pointer, histoPointer.Pointer);
                }
                if (ignoreZero)
                    buckets[0] = 0;
                startOfData = null;
                endOfData = null;
                iMaxBucket = null;
                isValid = true;
                FireUpdated();
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("Histogram-AddSelectedData", ex);
            }
        }
        public int MaxBucket() { int iDisregard; return MaxBucket(out iDisregard); }
        public int MaxBucket(out int value)
        {
            CalculateMaxBucket(); value = maxBucketValue.Value; return iMaxBucket.Value;
        }
        public int MaxBucketValue() { int iDisregard; return MaxBucketValue(out iDisregard); }
        public int MaxBucketValue(out int iMax)
        {
            CalculateMaxBucket(); iMax = iMaxBucket.Value; return maxBucketValue.Value;
        }
        private void CalculateMaxBucket()
        {
            if (iMaxBucket.HasValue) return;

            // Ties keep the lowest index, since only a strictly greater count replaces it.
            this.iMaxBucket = 0; // defaults to 0 -- meaning all values are zero.
            this.maxBucketValue = 0;
            int n = this.buckets.Length;
            for (int index = 0; index < n; ++index)
            {
                if (buckets[index] > maxBucketValue)
                {
                    this.iMaxBucket = index; this.maxBucketValue = this.buckets[index];
                }
            }
        }
        /// <summary>
        /// Has the histogram any data?
        /// </summary>
        public bool IsValid { get { return this.isValid; } }
        /// <summary>
        /// Size of the buckets, default is 16.
        /// </summary>
        public int BucketSize
        {
            get
            {
                return this.bucketSize;
            }
            set
            {
                SetBucketSize(value);
            }
        }
        /// <summary>
        /// The buckets. Should check IsValid first before using.
        /// </summary>
        public int[] Buckets { get { return this.buckets; } }
        /// <summary>
        /// The first non zero bucket * bucketsize. 
        /// [0->15; bucketsize=16 = value of 0]
        /// </summary>
        public int StartOfData
        {
            get
            {
                if (!this.startOfData.HasValue)
                {
                    this.startOfData = 0;
                    int n = this.buckets.Length;
                    for (int index = 0; index < n; ++index)
                    {
                        if (this.buckets[index] != 0)
                        {
                            // Returns the lower bound of the bucket; bucket 2 at size 16 gives 32.
                            this.startOfData = index * bucketSize;
                            break;
                        }
                    }
                }
                return this.startOfData.Value;
            }
        }
        /// <summary>
        /// The last non zero bucket * bucketsize.
        /// [0->15; bucketsize=16 = value of 0]
        /// </summary>
        public int EndOfData
        {
            get
            {
                if (!this.endOfData.HasValue)
                {
                    // Also reports 0 when there is no data, which reads the same as data only in
                    // bucket 0.
                    this.endOfData = 0;
                    int n = this.buckets.Length;
                    for (int index = n - 1; index >= 0; --index)
                    {
                        if (this.buckets[index] != 0)
                        {
                            // Lower bound of the last bucket, so the real maximum may be up to
                            // bucketSize - 1 higher.
                            this.endOfData = index * bucketSize;
                            break;
                        }
                    }
                }
                return this.endOfData.Value;
            }
        }

        /// <summary>
        /// Zero histogram. Used as default or when wanting a minimum request
        /// </summary>
        public static IHistogram Zero { get { return new Histogram(); } }

    }
}

/*
 * Holds a snapshot of stacking statistics copied from another stats object. The values change only
 * through Set, which copies all four together and then fires Updated once.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageStackingStatsBasic : BaseSimpleUpdatable, IImageStackingStats
    {
		public ImageStackingStatsBasic()
		{
            NmrImages = 0;
            TotalStackTime = TimeSpan.Zero;
            NmrRejected = 0;
            NmrNotStacked = 0;
		}

        /// <summary>
        /// Set runs inside this constructor, so Updated fires while the object is still being
        /// built. A null stats throws.
        /// </summary>
        public ImageStackingStatsBasic(IImageStackingStats stats)
        {
            Set(stats);
        }

        public void Set(IImageStackingStats stats)
        {
            NmrImages = stats.NmrImages;
            TotalStackTime = stats.TotalStackTime;
            NmrRejected = stats.NmrRejected;
            NmrNotStacked = stats.NmrNotStacked;
            FireUpdated();
        }

        public int NmrImages
        {
            get;
            private set;
        }

        public TimeSpan TotalStackTime
        {
            get;
            private set;
        }

        public int NmrRejected
        {
            get;
            private set;
        }

        public int NmrNotStacked
        {
            get;
            private set;
        }
    }
}

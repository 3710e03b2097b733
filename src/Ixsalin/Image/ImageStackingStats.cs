/*
 * Counts the images in the stack and sums their times, and keeps separate counts of rejected and
 * unstacked frames. In continuous mode every image counts and the total keeps growing. In limited
 * mode only the times held in a fixed-size window count, and any time that leaves the window is
 * taken off the total. Every change fires Updated so observers can refresh.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageStackingStats : BaseSimpleUpdatable, IImageStackingStats
    {
        private int nImage;
        private TimeSpan totalStackingTime;
        private bool isContinuous;
        /// <summary>
        /// Stays null until SetLimit creates it. Limited mode depends on it, so SetLimit must run
        /// before images are added in that mode.
        /// </summary>
        private LimitedArray<TimeSpan> times;
        private int nRejected;
        private int nNotStacked;

        public ImageStackingStats()
        {
            isContinuous = true;
            Reset();
        }

        /// <summary>
        /// Clears only the counts, the total and the window contents; the mode and the window size
        /// stay as they are.
        /// </summary>
        public void Reset()
        {
            nImage = 0;
            totalStackingTime = TimeSpan.Zero;
            nRejected = 0;
            nNotStacked = 0;
            if (times != null)
            {
                times.Clear();
            }
            FireUpdated();
        }

        /// <summary>
        /// This method does not create the window, so entering limited mode goes through SetLimit.
        /// </summary>
        public void SetContinuous(bool isContinuous, bool andReset)
        {
            this.isContinuous = isContinuous;
            if (andReset)
            {
                Reset();
            }
        }

        public void SetLimit(int nStack, bool andReset)
        {
            // isContinuous is tested first, so times is never read while it may still be null.
            // Asking again for the current limit keeps both the window and its total.
            if (!this.isContinuous && this.times.Limit == nStack)
            {
                if (andReset)
                {
                    Reset();
                }
                return;
            }
            // Any other limit replaces the window with a new empty one. Without andReset, the
            // existing total and counts are kept while the window starts empty.
            this.isContinuous = false;
            this.times = new LimitedArray<TimeSpan>(nStack);
            if (andReset)
            {
                Reset();
            }
        }

        public void Update(TimeSpan time)
        {
            if (isContinuous)
            {
                ++nImage;
            }
            else
            {
                bool removed;
                TimeSpan removedTime;
                // If Add reports that it dropped an entry, that entry's time is subtracted, so the
                // total covers only the times still held. For example, a total of 60 with a
                // dropped 10 becomes 90 after adding 40.
                times.Add(time, out removed, out removedTime);
                if (removed)
                {
                    totalStackingTime -= removedTime;
                }
            }
            totalStackingTime += time;
            FireUpdated();
        }

        /// <summary>
        /// The caller supplies the removed image's time. In limited mode the last window entry is
        /// dropped if there is one. The time is subtracted from the total even when the window is
        /// empty.
        /// </summary>
        public void Remove(TimeSpan time)
        {
            if (isContinuous)
            {
                --this.nImage;
            }
            else if (times.Count > 0)
            {
                times.RemoveLast(true);
            }
            totalStackingTime -= time;
            FireUpdated();
            FireUpdated();
        }

        public void AddRejection()
        {
            ++nRejected;
            FireUpdated();
        }

        public void AddNotStacked()
        {
            ++nNotStacked;
            FireUpdated();
        }

        public int NmrImages
        {
            get
            {
                // In limited mode the count is the number of entries in the window.
                return isContinuous ? nImage : times.Count;
            }
        }

        public TimeSpan TotalStackTime
        {
            get
            {
                return totalStackingTime;
            }
        }

        public int NmrRejected
        {
            get
            {
                return nRejected;
            }
        }

        public int NmrNotStacked
        {
            get
            {
                return nNotStacked;
            }
        }
    }
}

/*
 * Finds and repairs hot pixels in place in a raw Bayer mosaic held as one flat, row-major UInt16
 * buffer. RemoveHotPixels takes the mean and SD of each of the four 2×2 mosaic positions and turns
 * every pixel into a z-score in sdPixels. It then runs CheckIfHotPixel on each pixel at or above
 * nmrSD. CheckIfHotPixel works with FindHotNeighbours and FindHotNeighboursOfNeighbour, which
 * share the hotNeighbours scratch list and the precomputed offsetArray. A pixel is accepted only
 * if at most two of its neighbours are also bright and those neighbours are not part of a larger
 * bright group. Accepted pixels are collected in hotPixels and written back once detection has
 * finished.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public partial class HotPixelRemoverColourPreDebayer2Standard : IHotPixelRemoverColourPreDebayer2
    {
        /// <summary>
        /// Threshold in standard deviations. A pixel needs a z-score of at least 1.1 to be
        /// examined, and a pixel with no bright neighbour must also reach its cool neighbours' mean
        /// plus 1.1 of their SDs.
        /// </summary>
        private double nmrSD = 1.1;
        /// <summary>
        /// Last width the offset tables were built for. It starts at 0, so the first Init always
        /// builds them.
        /// </summary>
        private int width = 0;
        private int height = 0;
        /// <summary>
        /// One z-score per mosaic pixel. The buffer is kept between calls and reallocated only when
        /// width × height changes.
        /// </summary>
        private float[] sdPixels;
        /// <summary>
        /// Neighbour index offsets, indexed [xClass, yClass]. Class 0 is the first column or row, 2
        /// is the last and 1 is anything between, so each list reaches only pixels inside the
        /// image.
        /// </summary>
        private IArray<Int32>[,] offsetArray;
        /// <summary>
        /// Pixels accepted as hot in the current call. The list is cleared at the start of each
        /// RemoveHotPixels.
        /// </summary>
        private SimpleArray<HotPixel> hotPixels = new SimpleArray<HotPixel>();
        /// <summary>
        /// Scratch list that every FindHotNeighbours call clears and refills, so it only ever
        /// describes the most recently examined pixel.
        /// </summary>
        private SimpleArray<HotNeighbour> hotNeighbours = new SimpleArray<HotNeighbour>();
        private DebayerStats debayerStats;
        public HotPixelRemoverColourPreDebayer2Standard()
        {
            offsetArray = new IArray<Int32>[3, 3];
            debayerStats = new DebayerStats();
        }
        /// <summary>
        /// InitOffsetArray must run before this.width is assigned here. It compares the incoming
        /// width with the stored one to decide whether to rebuild, and it would always skip if the
        /// width were already set.
        /// </summary>
        private void Init(Int32 width, Int32 height)
        {
            InitOffsetArray(width);
            this.width = width;
            this.height = height;
            Int32 size = width * height;
            if (this.sdPixels == null)
            {
                this.sdPixels = new float[size];
            }
            else if (this.sdPixels.Length != size)
            {
                this.sdPixels = new float[size];
            }
        }
        /// <summary>
        /// Builds the nine neighbour-offset lists for a row-major image of the given width. Offsets
        /// depend only on width, so a change in height alone needs no rebuild. Example with width
        /// 100: the interior list [1,1] is -101, -100, -99, -1, 1, 99, 100, 101, and the top-left
        /// list [0,0] keeps only 1, 100 and 101.
        /// </summary>
        private void InitOffsetArray(Int32 width)
        {
            if (this.width == width)
                return;
            this.width = width;
            SimpleArray<Int32> array = new SimpleArray<Int32>();
            array.Add(1, true);//exclude self
            array.Add(width, true);
            array.Add(width + 1, true);
            this.offsetArray[0, 0] = array;
            array = new SimpleArray<Int32>();
            array.Add(-1, true);
            array.Add(1, true);
            array.Add(width - 1, true);
            array.Add(width, true);
            array.Add(width + 1, true);
            // [1,0] is the top row away from the corners: left, right and the three pixels below.
            this.offsetArray[1, 0] = array;
            array = new SimpleArray<Int32>();
            array.Add(-1, true);
            array.Add(width - 1, true);
            array.Add(width, true);
            this.offsetArray[2, 0] = array;
            array = new SimpleArray<Int32>();
            array.Add(-width, true);
            array.Add(-width + 1, true);
            array.Add(1, true);
            array.Add(width, true);
            array.Add(width + 1, true);
            // [0,1] is the left column away from the corners: above, above-right, right, below and
            // below-right.
            this.offsetArray[0, 1] = array;
            // 2 2 2
            // 2 O 2
            // 2 2 2
            array = new SimpleArray<Int32>();
            array.Add(-width - 1, true);
            array.Add(-width, true);
            array.Add(-width + 1, true);
            array.Add(-1, true);
            array.Add(1, true);
            array.Add(width - 1, true);
            array.Add(width, true);
            array.Add(width + 1, true);
            this.offsetArray[1, 1] = array;
            array = new SimpleArray<Int32>();
            array.Add(-width - 1, true);
            array.Add(-width, true);
            array.Add(-1, true);
            array.Add(width - 1, true);
            array.Add(width, true);
            this.offsetArray[2, 1] = array;
            array = new SimpleArray<Int32>();
            array.Add(-width, true);
            array.Add(-width + 1, true);
            array.Add(1, true);
            this.offsetArray[0, 2] = array;
            array = new SimpleArray<Int32>();
            array.Add(-width - 1, true);
            array.Add(-width, true);
            array.Add(-width + 1, true);
            array.Add(-1, true);
            array.Add(1, true);
            this.offsetArray[1, 2] = array;
            array = new SimpleArray<Int32>();
            array.Add(-width - 1, true);
            array.Add(-width, true);
            array.Add(-1, true);
            this.offsetArray[2, 2] = array;
        }
        /// <summary>
        /// Scores each mosaic pixel as a z-score within its own Bayer channel, finds the isolated
        /// bright ones, and writes back into each the value its cool neighbours' average z-score
        /// gives in that channel.
        /// </summary>
        public unsafe void RemoveHotPixels(IUShortPointer pixels, int width, int height)
        {
            UInt16* pData = pixels.Pointer;
            int size = width * height;
            // Init runs before sdPixels is written, so the buffer already matches width × height.
            Init(width, height);
            float[,] mean = new float[2, 2];
            float[,] sd = new float[2, 2];
            // Each [row, column] parity pair picks every second pixel starting at (column, row),
            // so each of the four Bayer channels is measured on its own.
            for (int row = 0; row < 2; row++)
            {
                for (int column = 0; column < 2; column++)
                {
                    Stats stats = new Stats();
                    for (int y = row; y < height; y += 2)
                    {
                        for (int x = column; x < width; x += 2)
                        {
                            stats.AddData(pData[y * width + x]);
                        }
                    }
                    mean[row, column] = (float)stats.Mean;
                    sd[row, column] = (float)stats.SD;
                    // A zero SD in any channel ends the call with the image unchanged, because the
                    // z-scores below divide by it.
                    if (sd[row, column] == 0.0)
                        return;
                }
            }
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int iPixel = y * width + x;
                    // Example: a value of 1300 in a channel with mean 1000 and SD 100 gets a
                    // z-score of 3.
                    sdPixels[iPixel] = (pData[iPixel] - mean[y % 2, x % 2]) / sd[y % 2, x % 2];
                }
            }
            // Both lists are emptied so that no results from a previous call carry over.
            hotPixels.Clear();
            hotNeighbours.Clear();
            for (int y = 0; y < height; y++)
            {
                // Row class for offsetArray: 0 for the first row, 2 for the last, 1 otherwise. The
                // column class is worked out the same way, but only for candidates.
                int yClass = y == 0 ? 0 : (y == height - 1 ? 2 : 1);
                for (int x = 0; x < width; x++)
                {
                    int iPixel = y * width + x;
                    if (sdPixels[iPixel] >= nmrSD)
                    {
                        int xClass = x == 0 ? 0 : (x == width - 1 ? 2 : 1);
                        CheckIfHotPixel(x, y, iPixel, sdPixels[iPixel], offsetArray[xClass, yClass]);
                    }
                }
            }
            foreach (var hotPixel in hotPixels)
            {
                int x = hotPixel.Index % width;
                int y = hotPixel.Index / width;
                // The channel is recovered from the index parity. Example: mean 1000, SD 50 and
                // NeighbourAverage -0.2 give 990, and adding 0.5 before the cast rounds to the
                // nearest integer.
                float val = mean[y % 2, x % 2] + (hotPixel.NeighbourAverage * sd[y % 2, x % 2]);
                pData[hotPixel.Index] = (UInt16)(0.5 + val);
            }
        }
        /// <summary>
        /// Records the pixel at iPixel as hot only if its bright-neighbour count is 0, 1 or 2 and
        /// the matching test passes. With 0, the pixel must stand out from its cool neighbours.
        /// With 1, that neighbour may have at most one bright neighbour of its own. With 2, each of
        /// them may have at most two. Three or more bright neighbours means the pixel is never
        /// recorded.
        /// </summary>
        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (sdPixels[iPixel] < nmrSD)
                return; //does not exceed threshold
            IStats stats = FindHotNeighbours(iPixel, sd, offsets);
            if (this.hotNeighbours.Count == 0)
            {
                // Example: a z-score of 5 against cool neighbours with mean 0.1 and SD 0.4 needs
                // at least 0.1 + 1.1 × 0.4 = 0.54, so it passes.
                if (sd < stats.Mean + (nmrSD * stats.SD))
                    return; //condition not met
                hotPixels.Add(new HotPixel(iPixel, (float)stats.Mean), true);
                return;
            }
            if (this.hotNeighbours.Count == 1)
            {
                // This call overwrites hotNeighbours with the neighbour's own bright neighbours.
                // The stats local still holds the figures for the original pixel.
                FindHotNeighboursOfNeighbour(this.hotNeighbours[0]);
                if (this.hotNeighbours.Count <= 1)
                    hotPixels.Add(new HotPixel(iPixel, (float)stats.Mean), true);
                return;
            }
            if (this.hotNeighbours.Count == 2)
            {
                // Both entries are copied out first, because the first
                // FindHotNeighboursOfNeighbour call clears and refills the shared list.
                HotNeighbour HotPixel0 = this.hotNeighbours[0];
                HotNeighbour HotPixel1 = this.hotNeighbours[1];
                FindHotNeighboursOfNeighbour(HotPixel0);
                if (this.hotNeighbours.Count <= 2)
                {
                    FindHotNeighboursOfNeighbour(HotPixel1);
                    if (this.hotNeighbours.Count <= 2)
                        hotPixels.Add(new HotPixel(iPixel, (float)stats.Mean), true);
                }
            }
        }
        /// <summary>
        /// Splits the neighbours in offsets into two groups. Bright ones, with a z-score above 30%
        /// of sd, go into hotNeighbours; the z-scores of the rest feed the returned stats. Example:
        /// sd 4 gives a cut of 1.2, so a neighbour at 1.5 is bright and one at 0.8 is cool.
        /// </summary>
        private IStats FindHotNeighbours(int iPixel, float sd, IArray<int> offsets)
        {
            this.hotNeighbours.Clear();
            float neighbourThreshold = 0.3f * sd;
            Stats stats = new Stats();
            foreach (var neighbour in offsets)
            {
                int iNeighbourPixel = iPixel + neighbour;
                float neighbourSD = sdPixels[iNeighbourPixel];
                if (neighbourSD > neighbourThreshold)
                {
                    hotNeighbours.Add(new HotNeighbour(iNeighbourPixel, neighbourSD), true);
                }
                else
                {
                    stats.AddData(neighbourSD);
                }
            }
            return stats;
        }
        /// <summary>
        /// Reruns FindHotNeighbours around a bright neighbour, choosing the offset list from that
        /// neighbour's own column and row class and using its own z-score for the 30% cut. Only the
        /// refilled hotNeighbours count is used; the returned stats are discarded.
        /// </summary>
        private void FindHotNeighboursOfNeighbour(HotNeighbour hn)
        {
            int iPixel = hn.Index;
            int x = iPixel % width;
            int y = iPixel / width;
            if (x >= width - 1)
                x = 2;
            else if (x != 0)
                x = 1;
            if (y >= height - 1)
                y = 2;
            else if (y != 0)
                y = 1;
            IArray<int> offsets = this.offsetArray[x, y];
            FindHotNeighbours(iPixel, hn.SD, offsets);
        }
        /// <summary>
        /// Averages the z-scores of the neighbours at or below nmrSD and returns 0 when none
        /// qualify.
        /// </summary>
        private double AverageSDOfNeighbours(Int32 x, Int32 y, IArray<Int32> offsets)
        {
            Int32 iPixel = (y * width) + x;
            double total = 0;
            double totalSD = 0;
            foreach (Int32 offset in offsets)
            {
                Int32 xxx = iPixel + offset;
                //still performed outside of this function - bounds checking
                if (sdPixels[xxx] <= nmrSD)
                {
                    total += 1.0;
                    totalSD += sdPixels[xxx];
                }
            }
            if (total == 0)
                return 0.0;
            return (totalSD / total);
        }
        /// <summary>
        /// Returns true as soon as any listed neighbour's raw value in monoPixels exceeds 20000,
        /// and false otherwise.
        /// </summary>
        unsafe private bool CheckSuperHotPixel(UInt16* monoPixels, int x, int y, int iPixel, IArray<int> offsets)
        {
            foreach (Int32 offset in offsets)
            {
                if (monoPixels[iPixel + offset] > 20000)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// An accepted pixel: its flat index and the mean z-score of its cool neighbours, which
        /// becomes its replacement score.
        /// </summary>
        private struct HotPixel
        {
            public HotPixel(int index, float neighbourAverage)
                : this()
            {
                this.Index = index;
                this.NeighbourAverage = neighbourAverage;
            }
            public int Index
            {
                get;
                private set;
            }
            public float NeighbourAverage
            {
                get;
                private set;
            }
        }
        /// <summary>
        /// A bright neighbour: its flat index and z-score. The z-score sets the 30% cut when that
        /// neighbour's own surroundings are checked.
        /// </summary>
        private struct HotNeighbour
        {
            public HotNeighbour(int index, float sd)
                : this()
            {
                this.Index = index;
                this.SD = sd;
            }
            public int Index
            {
                get;
                private set;
            }
            public float SD
            {
                get;
                private set;
            }
        }
    }
}

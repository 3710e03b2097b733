/*
 * Finds hot pixels in a Bayer mosaic but repairs them in four separate colour planes rather than
 * in the mosaic. Each RemoveHotPixels overload takes per-plane means and SDs and fills sdPixels
 * with mosaic z-scores, where even rows hold red and green1 and odd rows hold green2 and blue.
 * Corners, edges and interior pixels are then tested with the matching offsetArray list.
 * CheckIfHotPixel, FindHotNeighbours and FindHotNeighboursOfNeighbour share the hotNeighbours
 * scratch list and accept only isolated bright pixels or small groups. Accepted pixels stay in
 * hotPixels, exposed through HotPixels, and their plane values are set from the cool neighbours'
 * average z-score.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class HotPixelRemoverColourPreDebayerStandard : IHotPixelRemoverColourPreDebayer
    {
        /// <summary>
        /// Z-score threshold, used both to pick candidates and in the isolated-pixel test against
        /// the cool neighbours' spread.
        /// </summary>
        private double nmrSD = 1.1;
        private int width = 0;
        private int height = 0;
        /// <summary>
        /// Mosaic z-scores laid out with monoWidth as the row stride, reused between calls while
        /// the pixel count stays the same.
        /// </summary>
        private float[] sdPixels;
        /// <summary>
        /// Offset lists indexed [xClass, yClass], where 0 is the first column or row, 2 the last
        /// and 1 anything between.
        /// </summary>
        private IArray<Int32>[,] offsetArray;
        /// <summary>
        /// Pixels accepted in the latest call. They remain readable through HotPixels until the
        /// next call clears the list.
        /// </summary>
        private PublicArray<IHotPixel, HotPixel> hotPixels = new PublicArray<IHotPixel, HotPixel>(null);
        /// <summary>
        /// Scratch list refilled by every FindHotNeighbours call. Its entries reuse HotPixel with
        /// an average of 0 and the offsets list of the pixel being examined.
        /// </summary>
        private SimpleArray<HotPixel> hotNeighbours = new SimpleArray<HotPixel>();
        public HotPixelRemoverColourPreDebayerStandard()
        {
            offsetArray = new IArray<Int32>[3, 3];
        }
        /// <summary>
        /// InitOffsetArray must run before this.width is set, because it rebuilds only when the
        /// stored width differs from the new one.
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
        /// Offsets depend only on width. Example with width 8: the bottom-right list [2,2] is -9,
        /// -8, -1 and the interior list [1,1] is -9, -8, -7, -1, 1, 7, 8, 9.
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
        /// Pins the raw mosaic array so it can be read through a pointer and takes the mosaic size
        /// as twice the red plane's size in each direction. Repairs are written only into the four
        /// plane arrays, each indexed with the red plane's width, so every plane must match the red
        /// plane's size.
        /// </summary>
        public unsafe void RemoveHotPixels(UInt16[] pixels, IPixelList redPixels, IPixelList green1Pixels, IPixelList green2Pixels, IPixelList bluePixels)
        {
            fixed (UInt16* pPixels = pixels)
            {
                UInt16* pData = pPixels;
                UInt16[] pRed = redPixels.RawArray;
                UInt16[] pGreen1 = green1Pixels.RawArray;
                UInt16[] pGreen2 = green2Pixels.RawArray;
                UInt16[] pBlue = bluePixels.RawArray;
                // Example: a 2000 × 1500 red plane gives a 4000 × 3000 mosaic.
                int monoWidth = 2 * redPixels.Width;
                int monoHeight = 2 * redPixels.Height;
                int size = monoWidth * monoHeight;
                Init(monoWidth, monoHeight);
                // Statistics come from the plane arrays rather than the mosaic, so each channel is
                // normalised by its own spread.
                IStats statsR = PixelFunctions.App.CalcStats16.Perform(pRed);
                IStats statsG1 = PixelFunctions.App.CalcStats16.Perform(pGreen1);
                IStats statsG2 = PixelFunctions.App.CalcStats16.Perform(pGreen2);
                IStats statsB = PixelFunctions.App.CalcStats16.Perform(pBlue);
                float meanR = (float)statsR.Mean;
                float meanG1 = (float)statsG1.Mean;
                float meanG2 = (float)statsG2.Mean;
                float meanB = (float)statsB.Mean;
                float sdR = (float)statsR.SD;
                float sdG1 = (float)statsG1.SD;
                float sdG2 = (float)statsG2.SD;
                float sdB = (float)statsB.SD;
                // If any plane has a zero SD, the call ends with nothing changed, because the SDs
                // are divisors below.
                if (sdR == 0.0 || sdG1 == 0.0 || sdG2 == 0.0 || sdB == 0.0)
                    return;
                Int32 yLen = monoHeight - 1;
                Int32 xLen = monoWidth - 1;
                // Walks 2×2 blocks. The pixel at (even row, even column) is red, the one to its
                // right green1, the one below green2 and the diagonal one blue. Both mosaic sizes
                // are even, so stopping one short still visits every block.
                for (Int32 y0 = 0; y0 < yLen; y0 += 2)
                {
                    int yWidth = y0 * monoWidth;
                    int yWidthNext = yWidth + monoWidth;
                    for (Int32 x0 = 0; x0 < xLen; x0 += 2)
                    {
                        int iRed = yWidth + x0;
                        int iGreen1 = iRed + 1;
                        int iGreen2 = yWidthNext + x0;
                        int iBlue = iGreen2 + 1;
                        sdPixels[iRed] = (pData[iRed] - meanR) / sdR;
                        sdPixels[iGreen1] = (pData[iGreen1] - meanG1) / sdG1;
                        sdPixels[iGreen2] = (pData[iGreen2] - meanG2) / sdG2;
                        sdPixels[iBlue] = (pData[iBlue] - meanB) / sdB;
                    }
                }
                hotPixels.Clear(false);
                this.hotNeighbours.Clear();
                // Corner and edge pixels are passed without a threshold test here and rely on
                // CheckIfHotPixel's own nmrSD check. Each uses the offset list that stays inside
                // the image.
                CheckIfHotPixel(0, 0, 0, sdPixels[0], offsetArray[0, 0]);
                CheckIfHotPixel(monoWidth - 1, 0, monoWidth - 1, sdPixels[monoWidth - 1], offsetArray[2, 0]);
                CheckIfHotPixel(0, (monoHeight - 1), size - monoWidth, sdPixels[size - monoWidth], offsetArray[0, 2]);
                CheckIfHotPixel((monoWidth - 1), (monoHeight - 1), size - 1, sdPixels[size - 1], offsetArray[2, 2]);
                // Start of the last row; bottom-row pixels are at this value + x.
                int topOffset = size - monoWidth;
                for (int x = 1; x < monoWidth - 1; x++)
                {
                    CheckIfHotPixel(x, 0, x, sdPixels[x], offsetArray[1, 0]);
                    CheckIfHotPixel(x, (monoHeight - 1), topOffset + x, sdPixels[topOffset + x], offsetArray[1, 2]);
                }
                // Row 1 column 0 and row 1 last column, each advanced by one row per pass.
                int leftOffset =  monoWidth;
                int rightOffset = (2 * monoWidth) - 1;
                for (int y = 1; y < (monoHeight - 1); y++)
                {
                    CheckIfHotPixel(0, y, leftOffset, sdPixels[leftOffset], offsetArray[0, 1]);
                    CheckIfHotPixel((monoWidth - 1), y, rightOffset, sdPixels[rightOffset], offsetArray[2, 1]);
                    leftOffset += monoWidth;
                    rightOffset += monoWidth;
                }
                IArray<Int32> fullArray = offsetArray[1, 1];
                for (int y = 1; y < (monoHeight - 1); y++)
                {
                    int yOffset = y * monoWidth;
                    for (int x = 1; x < (monoWidth - 1); x++)
                    {
                        // Incremented before use, so the first index read is y × monoWidth + 1,
                        // the pixel at x = 1.
                        yOffset++; 
                        float sd = sdPixels[yOffset];
                        if (sd >= nmrSD)
                        {
                            CheckIfHotPixel(x, y, yOffset, sd, fullArray);
                        }
                    }
                }
                // Means and SDs laid out by [row parity, column parity], matching the plane chosen
                // for each hot pixel below.
                float[,] avArray = new float[2, 2];
                avArray[0, 0] = (float)statsR.Mean;
                avArray[0, 1] = (float)statsG1.Mean;
                avArray[1, 0] = (float)statsG2.Mean;
                avArray[1, 1] = (float)statsB.Mean;
                float[,] sdsdArray = new float[2, 2];
                sdsdArray[0, 0] = (float)statsR.SD;
                sdsdArray[0, 1] = (float)statsG1.SD;
                sdsdArray[1, 0] = (float)statsG2.SD;
                sdsdArray[1, 1] = (float)statsB.SD;
                int redWidth = redPixels.Width;
                foreach (var hotPixel in this.hotPixels.SimpleArray)
                {
                    Int32 x = hotPixel.X;
                    Int32 y = hotPixel.Y;
                    float sd = hotPixel.AverageNeighbourSD;
                    Int32 colourIndex = x % 2; //2 by 2 bayer
                    Int32 rowIndex = y % 2;
                    // Example: mosaic (5, 2) has column parity 1 and row parity 0, so it goes into
                    // green1 at plane position (2, 1), index redWidth + 2.
                    UInt16[] colourPixels = rowIndex == 0 ? (colourIndex == 0 ? pRed : pGreen1) : (colourIndex == 0 ? pGreen2 : pBlue);
                    Int32 x2 = x / 2;
                    Int32 y2 = y / 2;
                    Int32 iPixel = (y2 * redWidth) + x2;
                    // Maps the average cool-neighbour z-score back into the channel. Example: mean
                    // 800, SD 40 and average 0.5 give 820, and the added 0.5 rounds before the
                    // cast.
                    float val = avArray[rowIndex, colourIndex] + (sd * sdsdArray[rowIndex, colourIndex]);
                    colourPixels[iPixel] = (UInt16)(0.5 + val);
                }
            }
        }
        /// <summary>
        /// Variant for a pixel list whose mosaic rows may carry one extra trailing column. It reads
        /// through a disposable pointer wrapper, takes channel statistics from each plane's Stats,
        /// and records timings with MethodTimer between phases. Apart from the source stride,
        /// detection and repair follow the array overload.
        /// </summary>
        public unsafe void RemoveHotPixels(IPixelList pixels, IPixelList redPixels, IPixelList green1Pixels, IPixelList green2Pixels, IPixelList bluePixels, bool hasExtraColumn)
        {
            using (var pPixelsWrapper = pixels.CreatePixelPointer())
            {
                MethodTimer methodTimer = new MethodTimer();
                UInt16* pData = pPixelsWrapper.Pointer;
                UInt16[] pRed = redPixels.RawArray;
                UInt16[] pGreen1 = green1Pixels.RawArray;
                UInt16[] pGreen2 = green2Pixels.RawArray;
                UInt16[] pBlue = bluePixels.RawArray;
                int monoWidth = 2 * redPixels.Width;
                int monoHeight = 2 * redPixels.Height;
                int size = monoWidth * monoHeight;
                Init(monoWidth, monoHeight);
                methodTimer.RecordTime();
                IStats statsR = redPixels.Stats;
                IStats statsG1 = green1Pixels.Stats;
                IStats statsG2 = green2Pixels.Stats;
                IStats statsB = bluePixels.Stats;
                methodTimer.RecordTime();
                float meanR = (float)statsR.Mean;
                float meanG1 = (float)statsG1.Mean;
                float meanG2 = (float)statsG2.Mean;
                float meanB = (float)statsB.Mean;
                float sdR = (float)statsR.SD;
                float sdG1 = (float)statsG1.SD;
                float sdG2 = (float)statsG2.SD;
                float sdB = (float)statsB.SD;
                if (sdR == 0.0 || sdG1 == 0.0 || sdG2 == 0.0 || sdB == 0.0)
                    return;
                // Reciprocals let the z-score loop multiply instead of divide.
                float revSDR = 1f / sdR;
                float revSDG1 = 1f / sdG1;
                float revSDG2 = 1f / sdG2;
                float revSDB = 1f / sdB;
                // Source row stride. It is one more than monoWidth when hasExtraColumn is set,
                // while sdPixels always uses monoWidth.
                int offsetD1 = monoWidth;
                if (hasExtraColumn)
                    offsetD1++;
                int hw1 = monoWidth / 2;
                int hh = monoHeight / 2;
                methodTimer.RecordTime();
                // o1–o4 index the red, green1, green2 and blue pixels of the current block in the
                // source; o5–o8 index the same positions in sdPixels.
                int o1 = 0;
                int o2 = 1;
                int o3 = offsetD1;
                int o4 = offsetD1 + 1;
                int o5 = 0;
                int o6 = 1;
                int o7 = monoWidth;
                int o8 = monoWidth + 1;
                for (int y0 = 0; y0 < hh; y0++)
                {
                    for (int x0 = 0; x0 < hw1; x0++)
                    {
                        sdPixels[o5] = (pData[o1] - meanR) * revSDR;
                        sdPixels[o6] = (pData[o2] - meanG1) * revSDG1;
                        sdPixels[o7] = (pData[o3] - meanG2) * revSDG2;
                        sdPixels[o8] = (pData[o4] - meanB) * revSDB;
                        o5 += 2;
                        o6 += 2;
                        o7 += 2;
                        o8 += 2;
                        o1 += 2;
                        o2 += 2;
                        o3 += 2;
                        o4 += 2;
                    }
                    // After a block row the source indices have moved monoWidth. The extra column
                    // brings that to offsetD1, and adding offsetD1 skips the odd row. Example:
                    // monoWidth 4 with an extra column gives stride 5, and o1 goes 0 → 4 → 5 → 10,
                    // the start of row 2.
                    if (hasExtraColumn)
                    {
                        o1++;
                        o2++;
                        o3++;
                        o4++;
                    }
                    o1 += offsetD1;
                    o2 += offsetD1;
                    o3 += offsetD1;
                    o4 += offsetD1;
                    // sdPixels has no extra column, so its indices only need to skip one full row.
                    o5 += monoWidth;
                    o6 += monoWidth;
                    o7 += monoWidth;
                    o8 += monoWidth;
                }
                methodTimer.RecordTime();
                hotPixels.Clear(false);
                this.hotNeighbours.Clear();
                // Border pixels go through CheckIfHotPixel unfiltered, and its own threshold test
                // screens them.
                CheckIfHotPixel(0, 0, 0, sdPixels[0], offsetArray[0, 0]);
                CheckIfHotPixel(monoWidth - 1, 0, monoWidth - 1, sdPixels[monoWidth - 1], offsetArray[2, 0]);
                CheckIfHotPixel(0, (monoHeight - 1), size - monoWidth, sdPixels[size - monoWidth], offsetArray[0, 2]);
                CheckIfHotPixel((monoWidth - 1), (monoHeight - 1), size - 1, sdPixels[size - 1], offsetArray[2, 2]);
                int topOffset = size - monoWidth;
                for (int x = 1; x < monoWidth - 1; x++)
                {
                    CheckIfHotPixel(x, 0, x, sdPixels[x], offsetArray[1, 0]);
                    CheckIfHotPixel(x, (monoHeight - 1), topOffset + x, sdPixels[topOffset + x], offsetArray[1, 2]);
                }
                int leftOffset = monoWidth;
                int rightOffset = (2 * monoWidth) - 1;
                for (int y = 1; y < (monoHeight - 1); y++)
                {
                    CheckIfHotPixel(0, y, leftOffset, sdPixels[leftOffset], offsetArray[0, 1]);
                    CheckIfHotPixel((monoWidth - 1), y, rightOffset, sdPixels[rightOffset], offsetArray[2, 1]);
                    leftOffset += monoWidth;
                    rightOffset += monoWidth;
                }
                IArray<Int32> fullArray = offsetArray[1, 1];
                for (int y = 1; y < (monoHeight - 1); y++)
                {
                    int yOffset = y * monoWidth;
                    for (int x = 1; x < (monoWidth - 1); x++)
                    {
                        yOffset++;
                        float sd = sdPixels[yOffset];
                        if (sd >= nmrSD)
                        {
                            CheckIfHotPixel(x, y, yOffset, sd, fullArray);
                        }
                    }
                }
                float[,] avArray = new float[2, 2];
                avArray[0, 0] = (float)statsR.Mean;
                avArray[0, 1] = (float)statsG1.Mean;
                avArray[1, 0] = (float)statsG2.Mean;
                avArray[1, 1] = (float)statsB.Mean;
                float[,] sdsdArray = new float[2, 2];
                sdsdArray[0, 0] = (float)statsR.SD;
                sdsdArray[0, 1] = (float)statsG1.SD;
                sdsdArray[1, 0] = (float)statsG2.SD;
                sdsdArray[1, 1] = (float)statsB.SD;
                int redWidth = redPixels.Width;
                methodTimer.RecordTime();
                // Only the plane arrays are changed here; the source mosaic and sdPixels are left
                // as they were.
                foreach (var hotPixel in this.hotPixels.SimpleArray)
                {
                    Int32 x = hotPixel.X;
                    Int32 y = hotPixel.Y;
                    float sd = hotPixel.AverageNeighbourSD;
                    Int32 colourIndex = x % 2; //2 by 2 bayer
                    Int32 rowIndex = y % 2;
                    UInt16[] colourPixels = rowIndex == 0 ? (colourIndex == 0 ? pRed : pGreen1) : (colourIndex == 0 ? pGreen2 : pBlue);
                    Int32 x2 = x / 2;
                    Int32 y2 = y / 2;
                    Int32 iPixel = (y2 * redWidth) + x2;
                    float val = avArray[rowIndex, colourIndex] + (sd * sdsdArray[rowIndex, colourIndex]);
                    colourPixels[iPixel] = (UInt16)(0.5 + val);
                }
                // Prints the timings recorded between phases under this label.
                methodTimer.Print("HotPixelRemoverDebayer");
            }
        }
        /// <summary>
        /// Applies the isolation rules and records the mosaic x and y, the pixel's own z-score, its
        /// cool neighbours' mean z-score and the offsets list used. The opening threshold test is
        /// what filters the border pixels that callers pass in unchecked.
        /// </summary>
        private void CheckIfHotPixel(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            if (sdPixels[iPixel] < nmrSD)
                return; //does not exceed threshold
            IStats stats = FindHotNeighbours(x, y, iPixel, sd, offsets);
            if (this.hotNeighbours.Count == 0)
            {
                // Example: a z-score of 2 with cool neighbours at mean 0.5 and SD 1 needs 1.6 and
                // is accepted; with SD 2 it would need 2.7 and is rejected.
                if (sd < stats.Mean + (nmrSD * stats.SD))
                    return; //condition not met
                hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)stats.Mean, offsets));
                return;
            }
            if (this.hotNeighbours.Count == 1)
            {
                // This overwrites hotNeighbours with the neighbour's own bright neighbours, while
                // stats keeps the original pixel's figures.
                FindHotNeighboursOfNeighbour(this.hotNeighbours[0]);
                if (this.hotNeighbours.Count <= 1)
                    hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)stats.Mean, offsets));
                return;
            }
            if (this.hotNeighbours.Count == 2)
            {
                // Both entries are copied out first, because the first
                // FindHotNeighboursOfNeighbour call clears the shared list.
                HotPixel HotPixel0 = this.hotNeighbours[0];
                HotPixel HotPixel1 = this.hotNeighbours[1];
                FindHotNeighboursOfNeighbour(HotPixel0);
                if (this.hotNeighbours.Count <= 2)
                {
                    FindHotNeighboursOfNeighbour(HotPixel1);
                    if (this.hotNeighbours.Count <= 2)
                        hotPixels.Add(new HotPixel(x, y, sdPixels[iPixel], (float)stats.Mean, offsets));
                }
            }
        }
        /// <summary>
        /// Neighbours whose z-score exceeds 30% of sd go into hotNeighbours, stored by x and y so
        /// FindHotNeighboursOfNeighbour can classify them. The others feed the returned stats.
        /// </summary>
        private IStats FindHotNeighbours(int x, int y, int iPixel, float sd, IArray<int> offsets)
        {
            this.hotNeighbours.Clear();
            float neighbourThreshold = 0.3f * sd;
            Stats stats = new Stats();
            foreach (var neighbour in offsets)
            {
                int xxx = iPixel + neighbour;
                float neighbourSD = sdPixels[xxx];
                if (neighbourSD > neighbourThreshold)
                {
                    // Example: width 10 and index 23 give x0 = 3 and y0 = 2.
                    int x0 = xxx % width;
                    int y0 = xxx / width;
                    hotNeighbours.Add(new HotPixel(x0, y0, neighbourSD, 0f, offsets), true);
                }
                else
                {
                    stats.AddData(neighbourSD);
                }
            }
            return stats;
        }
        /// <summary>
        /// Picks the offset list from the neighbour's own column and row class and rechecks around
        /// it using its z-score. CheckIfHotPixel uses only the refilled hotNeighbours count.
        /// </summary>
        private void FindHotNeighboursOfNeighbour(HotPixel hp)
        {
            Int32 xIndex = 0;
            Int32 yIndex = 0;
            if (hp.X != 0)
            {
                if (hp.X == width - 1)
                    xIndex = 2;
                else
                    xIndex = 1;
            }
            if (hp.Y != 0)
            {
                if (hp.Y == height - 1)
                    yIndex = 2;
                else
                    yIndex = 1;
            }
            int iPixel = (hp.Y * width) + hp.X;
            IArray<int> offsets = this.offsetArray[xIndex, yIndex];
            FindHotNeighbours(hp.X, hp.Y, iPixel, hp.SD, offsets);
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
        /// Returns true when any listed neighbour's raw value exceeds 20000.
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
        /// Pixels detected by the most recent RemoveHotPixels call that got past the zero-SD check.
        /// </summary>
        public IArray<IHotPixel> HotPixels
        {
            get { return this.hotPixels; }
        }
        /// <summary>
        /// Value reports the pixel's own z-score, and Position its mosaic coordinates.
        /// </summary>
        private struct HotPixel : IHotPixel
        {
            public HotPixel(int x, int y, float sd, float averageNeighbourSD, IArray<Int32> offsets)
                : this()
            {
                this.X = x;
                this.Y = y;
                this.SD = sd;
                this.AverageNeighbourSD = averageNeighbourSD;
                this.Offsets = offsets;
            }
            public Point2D Position
            {
                get
                {
                    return new Point2D(X, Y);
                }
            }
            public double Value
            {
                get
                {
                    return this.SD;
                }
            }
            public int X
            {
                get;
                private set;
            }
            public int Y
            {
                get;
                private set;
            }
            public float SD
            {
                get;
                private set;
            }
            public float AverageNeighbourSD
            {
                get;
                private set;
            }
            public IArray<Int32> Offsets
            {
                get;
                private set;
            }
        }
    }
}

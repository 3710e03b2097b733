/*
 * Turns a single-plane Bayer mosaic into separate full-resolution red, green and blue planes and,
 * in colour binning mode, sums blocks of each plane down to a smaller size. CreateImage sizes the
 * three output planes to the even-rounded frame and runs hot-pixel removal on the raw buffer. It
 * then queues one calculation per colour; each reads the shared raw pointer and writes only its
 * own plane. Each colour first receives its raw samples through SetRawPixel, then fills its
 * missing sites by interpolation. The Bayer phase is carried as two 0/1 offsets that pick which
 * row and column parity holds each colour.
 */
using static Ixsalin.Core.Performance;
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public partial class Debayer3 : IDebayer3
    {
        #region Private Members.        

        /// <summary>
        /// Multiplier for the three-neighbour averages used at green edge sites.
        /// </summary>
        private const double OneThird = (1.0 / 3.0);

        IHotPixelRemoverColourPreDebayer2 hotPixelRemover;

        #endregion

        #region Constructors.

        /// <summary>
        /// Passing null selects HotPixelRemoverColourPreDebayer2Standard, so hot-pixel removal runs
        /// on every CreateImage call made through this instance.
        /// </summary>
        public Debayer3(IHotPixelRemoverColourPreDebayer2 hotPixelRemover = null)
        {
            this.hotPixelRemover = hotPixelRemover != null ? hotPixelRemover : new HotPixelRemoverColourPreDebayer2Standard();
        }

        #endregion

        #region IDebayer.Members        

 

        /// <summary>
        /// Builds a ColourImage from the three editors after debayering and optional binning. The
        /// work is timed in two sections: Debayer3CreateImage1 covers hot-pixel removal and
        /// debayering, and Debayer3CreateImage2 covers binning and the new details.
        /// </summary>
        public IColourImage CreateImage(IImageDetails details, IBinningInfo binningInfo, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            return App.TimeFunction(IxsalinImagePerformanceSections.Debayer3CreateImage, () =>
            {
                App.Start(IxsalinImagePerformanceSections.Debayer3CreateImage1);
                
                int width = details.Width;
                int height = details.Height;
                // The Bayer phase is taken relative to the frame's X/Y origin, so a frame starting
                // on an odd column or row flips the pattern; for example, XBayerOffset 0 with X 3
                // gives 1.
                int xBayerOffset = (details.XBayerOffset + details.X) % 2;
                int yBayerOffset = (details.YBayerOffset + details.Y) % 2;

                // Odd dimensions lose their last column or row, so a width of 4097 becomes 4096.
                // SizeInfo applies the same rule to the raw frame.
                var finalWidth = (2 * (width / 2));
                var finalHeight = (2 * (height / 2));                                

                // Every plane is sized to the full even-rounded frame before any calculation
                // writes into it.
                red.SetPixels(finalWidth, finalHeight); ;
                green.SetPixels(finalWidth, finalHeight);
                blue.SetPixels(finalWidth, finalHeight);

                ThreadPoolHelper helper = new ThreadPoolHelper(true, false);

                // The calculations read through this pointer, so helper.Run is issued inside the
                // using block, before the pointer is disposed.
                using (IUShortPointer rawPixels = pixels.CreatePixelPointer())                
                {
                    // Hot pixels are removed through the raw pointer before any calculation is
                    // queued, so every colour plane is built from the corrected samples.
                    if (this.hotPixelRemover != null)
                    {
                        App.TimeAction(IxsalinImagePerformanceSections.HotPixelRemoval,
                            () =>
                            {
                                this.hotPixelRemover.RemoveHotPixels(rawPixels, pixels.Width, pixels.Height);
                            });
                    }

                    // It describes the raw buffer the pointer walks, so it uses the pixel list's
                    // own dimensions rather than those in details.
                    var sizeInfo = new SizeInfo(pixels.Width, pixels.Height);
                    // Each calculation reads the shared raw pointer and sizeInfo and writes only
                    // into its own result plane.
                    helper.AddCalculation(new CreatePixelsRedBlue(CreateBluePixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, blue));
                    helper.AddCalculation(new CreatePixelsRedBlue(CreateRedPixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, red));
                    helper.AddCalculation(new CreatePixelsGreen(CreateGreenPixels, rawPixels, sizeInfo, xBayerOffset, yBayerOffset, green));
                    helper.Run();
                }

                App.Stop(IxsalinImagePerformanceSections.Debayer3CreateImage1);

                App.Start(IxsalinImagePerformanceSections.Debayer3CreateImage2);
                var newDetails = new ImageDetails(details);

                // Binning happens after debayering and only in Colour mode; a 1x1 bin leaves the
                // planes at full size.
                if (binningInfo.Mode == BinningMode.Colour)
                {
                    if (binningInfo.XBin != 1 || binningInfo.YBin != 1)
                    {
                        using (var redPointer = red.CreatePixelPointer())
                        using (var greenPointer = green.CreatePixelPointer())
                        using (var bluePointer = blue.CreatePixelPointer())
                        {
                            // Reduce packs each plane's binned values into the start of that
                            // plane's own buffer; the plane dimensions shrink only afterwards.
                            Reduce(redPointer, finalWidth, finalHeight, binningInfo.XBin, binningInfo.YBin);
                            Reduce(greenPointer, finalWidth, finalHeight, binningInfo.XBin, binningInfo.YBin);
                            Reduce(bluePointer, finalWidth, finalHeight, binningInfo.XBin, binningInfo.YBin);
                        }

                        // Integer division drops partial blocks, as Reduce does: 1000 columns with
                        // XBin 3 give 333, and the last column is never summed.
                        finalWidth /= binningInfo.XBin;
                        finalHeight /= binningInfo.YBin;

                        // The planes are resized to the reduced dimensions so their size matches
                        // the packed data Reduce wrote.
                        red.SetPixels(finalWidth, finalHeight); ;
                        green.SetPixels(finalWidth, finalHeight);
                        blue.SetPixels(finalWidth, finalHeight);
                    }
                }

                // The new details keep everything copied from details except the size, which
                // becomes the final, possibly binned, plane size.
                newDetails.Width = finalWidth;
                newDetails.Height = finalHeight;
                App.Stop(IxsalinImagePerformanceSections.Debayer3CreateImage2);
                return new ColourImage(newDetails, red, green, blue);
            });            
        }

        /// <summary>
        /// Sums each xBin by yBin block into one sample, clamped at 65535, and writes the results
        /// row by row from index 0 of the same buffer. Writing in place never overwrites an unread
        /// source: block k of output row r lands at r*(width/xBin)+k, while its first source sample
        /// is at r*yBin*width+k*xBin. For example, with width 4 and 2x2 bins, p[0]+p[1]+p[4]+p[5]
        /// goes to p[0] and p[2]+p[3]+p[6]+p[7] goes to p[1].
        /// </summary>
        unsafe private static void Reduce(IUShortPointer pointer, int width, int height, int xBin, int yBin)
        {
            if (xBin == 1 && yBin == 1)
                return;

            var p = pointer.PointerAt(0);
            int sourceIndex = 0;
            int destIndex = 0;

            // Rows and columns left over that do not fill a whole block are skipped.
            int newHeight = yBin * (height / yBin);
            int newWidth = xBin * (width / xBin);
            for (int y = 0; y < newHeight; y += yBin)
            {
                for (int x = 0; x < newWidth; x += xBin)
                {
                    // Summing in uint avoids ushort overflow; for example, four samples of 40000
                    // total 160000, which is then clamped to 65535.
                    uint value = 0;
                    var index = sourceIndex + x;
                    for (int yb = 0; yb < yBin; ++yb)
                    {
                        for (int xb = 0; xb < xBin; ++xb)
                        {
                            value += p[index + xb];
                        }
                        // Moves to the same columns one source row down.
                        index += width;
                    }
                    if(value > 65535)
                        value = 65535;
                    p[destIndex] = (ushort)value;
                    ++destIndex;
                }
                // Advances to the first row of the next block row; width stays the source row
                // length throughout.
                sourceIndex += width * yBin;
            }           
        }        

        /// <summary>
        /// Reorders the four colour arrays so that the 2x2 overload, which fills its arrays from
        /// cell positions (0,0), (1,0), (0,1) and (1,1), sends each sample to the array for its
        /// colour. With both offsets 0, red sits at (0,0). An x offset of 1 swaps the columns, so
        /// (0,0) becomes green1 and (1,0) red; a y offset of 1 swaps the rows the same way.
        /// </summary>
        private static void SeperatePixels(IUShortPointer pointer, int xBayerOffset, int yBayerOffset, ushort[] isolatedRedPixels, ushort[] isolatedGreen1Pixels, ushort[] isolatedGreen2Pixels, ushort[] isolatedBluePixels, int width, int height, bool hasExtraColumn)
        {
            if (xBayerOffset == 0)
            {
                if (yBayerOffset == 0)
                {
                    SeperatePixels(pointer, isolatedRedPixels, isolatedGreen1Pixels, isolatedGreen2Pixels, isolatedBluePixels, width, height, hasExtraColumn);
                }
                else
                {
                    SeperatePixels(pointer, isolatedGreen2Pixels, isolatedBluePixels, isolatedRedPixels, isolatedGreen1Pixels, width, height, hasExtraColumn);
                }
            }
            else if (yBayerOffset == 0)
            {
                SeperatePixels(pointer, isolatedGreen1Pixels, isolatedRedPixels, isolatedBluePixels, isolatedGreen2Pixels, width, height, hasExtraColumn);
            }
            else
            {
                SeperatePixels(pointer, isolatedBluePixels, isolatedGreen2Pixels, isolatedGreen1Pixels, isolatedRedPixels, width, height, hasExtraColumn);
            }
        }

        /// <summary>
        /// Copies each 2x2 cell's four samples, in the order (0,0), (1,0), (0,1), (1,1), into the
        /// four half-size arrays. An extra last column of the raw frame is skipped.
        /// </summary>
        unsafe private static void SeperatePixels(IUShortPointer pointer, ushort[] first, ushort[] second, ushort[] third, ushort[] fourth, int width, int height, bool hasExtraColumn)
        {
            // Raw rows of an odd-width frame hold one more sample than width, so stride is the
            // real row length. For example, width 6 with an extra column gives stride 7, and cell
            // (1,1) starts at offset 2*7+2 = 16.
            var stride = hasExtraColumn ? width + 1 : width;
            var halfWidth = width / 2;
            // Only height/2 cell rows are read, so an odd last row is ignored too; each array
            // needs at least (width/2)*(height/2) entries.
            for (var y = 0; y < height / 2; y++)
            {
                for (var x = 0; x < halfWidth; x++)
                {
                    var i = y * halfWidth + x;
                    var raw = pointer.Pointer + 2 * y * stride + 2 * x;
                    first[i] = raw[0];
                    second[i] = raw[1];
                    third[i] = raw[stride];
                    fourth[i] = raw[stride + 1];
                }
            }
        }

        /// <summary>
        /// Hands the plane, the raw buffer and the size information to IxsalinFastFuncWrapper. The
        /// two flags tell whether this colour's samples lie on odd rows and odd columns of the raw
        /// frame. XGap is the extra sample each raw row has beyond an output row.
        /// </summary>
        unsafe private static void SetRawPixel(IUShortPointer resultPointer, IUShortPointer rawPixels, bool isOddRow, bool isOddColumn, SizeInfo sizeInfo)
        {
            IxsalinFastFuncWrapper.IxsalinFastDebayerSetRawPixel(resultPointer.Pointer, rawPixels.Pointer, isOddRow, isOddColumn, sizeInfo.RawWidth, sizeInfo.FinalWidth, sizeInfo.FinalHeight, sizeInfo.XGap);            
        }

        /// <summary>
        /// Blue lies diagonally opposite red in the 2x2 cell, so it sits on odd rows exactly when
        /// the row offset is 0; with offsets (0,0), blue is at row 1, column 1 of each cell. The
        /// same flags go to both the raw copy and the interpolation.
        /// </summary>
        unsafe private static void CreateBluePixels(IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var c3Pointer = result.CreatePixelPointer())
            {
                bool isRedRow = (yBayerOffset == 0);
                bool isRedColumn = (xBayerOffset == 0);
                SetRawPixel(c3Pointer, rawPixels, isRedRow, isRedColumn, sizeInfo);
                InterpolateBluePixels(c3Pointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight, isRedRow, isRedColumn);
            }
        }

        /// <summary>
        /// Red sits on odd rows only when the y offset is 1, and on odd columns only when the x
        /// offset is 1; with offsets (1,0), red lands on even rows and odd columns.
        /// </summary>
        unsafe private static void CreateRedPixels(IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var c3Pointer = result.CreatePixelPointer())
            {
                bool isBlueRow = (yBayerOffset == 1);
                bool isBlueColumn = (xBayerOffset == 1);
                SetRawPixel(c3Pointer, rawPixels, isBlueRow, isBlueColumn, sizeInfo);
                InterpolateRedPixels(c3Pointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight, isBlueRow, isBlueColumn);
            }
        }                

        /// <summary>
        /// Green fills two sites per cell, so SetRawPixel runs twice, once for each green site.
        /// With offsets (0,0), the first call takes row 0, column 1 of each cell and the second
        /// takes row 1, column 0. The remaining gaps form a checkerboard, and its phase chooses the
        /// interpolation routine.
        /// </summary>
        unsafe private static void CreateGreenPixels(IUShortPointer rawPixels, SizeInfo  sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
        {
            using (var resultPointer = result.CreatePixelPointer())
            {
                bool isBlueRow = (yBayerOffset == 1);
                bool isNotBlueColumn = (xBayerOffset == 0);
                bool isNotBlueRow = (yBayerOffset == 0);
                bool isBlueColumn = (xBayerOffset == 1);

                SetRawPixel(resultPointer, rawPixels, isBlueRow, isNotBlueColumn, sizeInfo);
                SetRawPixel(resultPointer, rawPixels, isNotBlueRow, isBlueColumn, sizeInfo);

                // Equal offsets leave the gaps where row and column parity match, starting at
                // index 0. Unequal offsets leave them where the parities differ, starting at index
                // 1.
                if (xBayerOffset == yBayerOffset)
                {
                    InterpolateGreenPixelsNormal(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight);
                }
                else
                {
                    InterpolateGreenPixelsReverse(resultPointer, sizeInfo.FinalWidth, sizeInfo.FinalHeight);
                }                
            }
        }

        /// <summary>
        /// Derives the even output size from the raw frame: an odd width or height loses its last
        /// column or row. Only the width needs a gap value, because the raw rows then carry one
        /// sample the output rows lack; dropping the last row shifts no row offsets. For example, a
        /// 4097x3001 frame gives FinalWidth 4096, FinalHeight 3000 and XGap 1.
        /// </summary>
        private class SizeInfo
        {
            public SizeInfo(int rawWidth, int rawHeight)
            {
                RawWidth = rawWidth;
                RawHeight = rawHeight;

                if (rawWidth % 2 == 1)
                {
                    FinalWidth = rawWidth - 1;
                    XGap = 1;
                }
                else
                {
                    FinalWidth = rawWidth;
                    XGap = 0;
                }
                if (rawHeight % 2 == 1)
                {
                    FinalHeight = rawHeight - 1;
                }
                else
                {
                    FinalHeight = rawHeight;
                }
            }

            public int RawWidth { get; private set; }
            public int RawHeight { get; private set; }
            public int FinalWidth { get; private set; }
            public int FinalHeight { get; private set; }
            public int XGap { get; private set; }
        }

        /// <summary>
        /// Fills, in place, the green gaps where row and column parity match, averaging the green
        /// neighbours present: four inside, three on an edge, two at a corner. A gap's neighbours
        /// are always raw samples, never values filled here, so the walk order does not change the
        /// result. The cursor and its four neighbour offsets move together, two sites per step,
        /// with one step back or forward at each row start. Width and height must be even and at
        /// least 2.
        /// </summary>
        unsafe private static void InterpolateGreenPixelsNormal(IUShortPointer resultPointer, int width, int height)
        {            
            int index = 0;
            int lb = -1;
            int rb = 1;
            // tb starts one row above the plane; it moves with the other offsets but is read only
            // once the cursor is below row 0.
            int tb = -width;
            int bb = width;

            // Number of gaps per row handled by the main loop; width 8 gives 3, so row 0 is the
            // corner at column 0 plus columns 2, 4 and 6.
            int widthMax = width / 2 - 1;
            // Rows 1 to height-2 are the inner rows; the last row is handled after the loop.
            int heightLessOne = height - 2;

            var p3 = resultPointer.Pointer;
            // Top-left corner: only the right and lower neighbours exist.
            p3[index] = (ushort)(0.5 * (p3[rb] + p3[bb]));

            index += 2;
            lb += 2;
            rb += 2;
            tb += 2;
            bb += 2;

            for (int x = 0; x < widthMax; ++x)
            {                                                
                p3[index] = (ushort)(OneThird * (p3[lb] + p3[rb] + p3[bb]));                

                index += 2;
                lb += 2;
                rb += 2;
                tb += 2;
                bb += 2;
            }
            // Before the toggle, the previous row's parity picks the step. After an even row, the
            // cursor has reached column 0 of the next row and steps on to column 1. After an odd
            // row, it has reached column 1 and steps back to column 0.
            bool isOddRow = false;
            for (int y = 0; y < heightLessOne; ++y)
            {                
                if (isOddRow)
                {
                    index--;
                    lb--;
                    rb--;
                    tb--;
                    bb--;
                }
                else
                {
                    index++;
                    lb++;
                    rb++;
                    tb++;
                    bb++;
                }
                isOddRow = !isOddRow;

                // Even inner rows start with a gap on the left edge, which has no left neighbour.
                if (!isOddRow)
                {
                    p3[index] = (ushort)(OneThird * (p3[tb] + p3[rb] + p3[bb]));                    
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }

                for (int x = 0; x < widthMax; ++x)
                {
                    p3[index] = (ushort)(0.25 * (p3[tb] + p3[rb] + p3[lb] + p3[bb]));                    
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }

                // Odd inner rows end with a gap on the right edge, which has no right neighbour.
                if (isOddRow)
                {
                    p3[index] = (ushort)(OneThird * (p3[tb] + p3[lb] + p3[bb]));                    
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }
            }
            // With an even height the last row is odd, so the cursor moves to column 1 and the
            // bottom row uses the left, right and top neighbours.
            if (isOddRow)
            {
                index--;
                lb--;
                rb--;
                tb--;
                bb--;
            }
            else
            {
                index++;
                lb++;
                rb++;
                tb++;
                bb++;
            }
            for (int x = 0; x < widthMax; ++x)
            {                
                p3[index] = (ushort)(OneThird * (p3[lb] + p3[rb] + p3[tb]));
                index += 2;
                lb += 2;
                rb += 2;
                tb += 2;
                bb += 2;
            }            
            // Bottom-right corner: only the left and top neighbours exist.
            p3[index] = (ushort)(0.5 * (p3[lb] + p3[tb]));
        }

        /// <summary>
        /// Same walk as InterpolateGreenPixelsNormal for the opposite checkerboard, with gaps where
        /// row and column parity differ. Row 0 starts at column 1 and ends with the top-right
        /// corner, and the last row starts with the bottom-left corner. Here isOddRow is true,
        /// after its toggle, on even rows, so it again selects a right-edge gap at the row's end
        /// and a left-edge gap at its start.
        /// </summary>
        unsafe private static void InterpolateGreenPixelsReverse(IUShortPointer resultPointer, int width, int height)
        {            

            int index = 1;
            int lb = index-1;
            int rb = index+1;
            int tb = index-width;
            int bb = index+width;

            int widthMax = width / 2 - 1;
            int heightLessOne = height - 2;

            var p3 = resultPointer.Pointer;

            for (int x = 0; x < widthMax; ++x)
            {
                p3[index] = (ushort)(OneThird * (p3[lb] + p3[rb] + p3[bb]));
                index += 2;
                lb += 2;
                rb += 2;
                tb += 2;
                bb += 2;
            }            
            // Top-right corner: only the left and lower neighbours exist.
            p3[index] = (ushort)(0.5 * (p3[lb] + p3[bb]));
            index += 2;
            lb += 2;
            rb += 2;
            tb += 2;
            bb += 2;

            bool isOddRow = true;
            for (int y = 0; y < heightLessOne; ++y)
            {                
                if (isOddRow)
                {
                    index--;
                    lb--;
                    rb--;
                    tb--;
                    bb--;
                }
                else
                {
                    index++;
                    lb++;
                    rb++;
                    tb++;
                    bb++;
                }
                isOddRow = !isOddRow;

                if (!isOddRow)
                {
                    p3[index] = (ushort)(OneThird * (p3[tb] + p3[rb] + p3[bb]));
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }

                for (int x = 0; x < widthMax; ++x)
                {
                    p3[index] = (ushort)(0.25 * (p3[tb] + p3[rb] + p3[lb] + p3[bb]));
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }

                if (isOddRow)
                {
                    p3[index] = (ushort)(OneThird * (p3[tb] + p3[lb] + p3[bb]));
                    index += 2;
                    lb += 2;
                    rb += 2;
                    tb += 2;
                    bb += 2;
                }
            }

            if (isOddRow)
            {
                index--;
                lb--;
                rb--;
                tb--;
                bb--;
            }
            else
            {
                index++;
                lb++;
                rb++;
                tb++;
                bb++;
            }
            // Bottom-left corner: only the right and upper neighbours exist.
            p3[index] = (ushort)(0.5 * (p3[rb] + p3[tb]));
            index += 2;
            lb += 2;
            rb += 2;
            tb += 2;
            bb += 2;
                        
            for (int x = 0; x < widthMax; ++x)
            {               
                p3[index] = (ushort)(OneThird * (p3[lb] + p3[rb] + p3[tb]));
                index += 2;
                lb += 2;
                rb += 2;
                tb += 2;
                bb += 2;
            }            
        }

        /// <summary>
        /// Runs the three passes in this fixed order on a plane that already holds the raw blue
        /// samples from SetRawPixel.
        /// </summary>
        unsafe private static void InterpolateBluePixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {                                        
            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Same passes as InterpolateBluePixels; the two colours differ only in the parity flags
        /// their callers compute.
        /// </summary>
        unsafe private static void InterpolateRedPixels(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            InterpolateRows(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateColumns(resultPointer, width, height, rowIsOdd, columnIsOdd);
            InterpolateCentres(resultPointer, width, height, rowIsOdd, columnIsOdd);
        }

        /// <summary>
        /// Each of these three forwards the plane pointer, its size and the parity flags unchanged
        /// to IxsalinFastFuncWrapper.
        /// </summary>
        unsafe private static void InterpolateRows(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            IxsalinFastFuncWrapper.IxsalinFastDebayerInterpolateRows(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
           
        }

        unsafe private static void InterpolateColumns(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            IxsalinFastFuncWrapper.IxsalinFastDebayerInterpolateColumns(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);
        }

        unsafe private static void InterpolateCentres(IUShortPointer resultPointer, int width, int height, bool rowIsOdd, bool columnIsOdd)
        {
            IxsalinFastFuncWrapper.IxsalinFastDebayerInterpolateCentres(resultPointer.Pointer, width, height, rowIsOdd, columnIsOdd);            
        }       

        #endregion

        /// <summary>
        /// Binds one colour's creation method and its arguments so the thread pool helper can run
        /// it through Calculate; Result exposes the editor being written.
        /// </summary>
        private class CreatePixelsRedBlue : ICalculation
        {
            private Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action;
            private IUShortPointer rawPixels;
            private SizeInfo sizeInfo;
            private int xBayerOffset;
            private int yBayerOffset;
            private IPixelListEditor result;

            public CreatePixelsRedBlue(Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action, IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
            {
                this.action = action;
                this.rawPixels = rawPixels;
                this.sizeInfo = sizeInfo;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            #region ICalculation Members

            public void Calculate()
            {
                this.action(rawPixels, sizeInfo, xBayerOffset, yBayerOffset, result);
            }

            public IPixelListEditor Result
            {
                get { return result; }
            }

            #endregion
        }

        /// <summary>
        /// Same binding for the green plane, except that Result exposes the editor's RawArray
        /// instead of the editor.
        /// </summary>
        private class CreatePixelsGreen : ICalculation
        {
            private Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action;
            private IUShortPointer rawPixels;
            private SizeInfo sizeInfo;
            private int xBayerOffset;
            private int yBayerOffset;
            private IPixelListEditor result;

            public CreatePixelsGreen(Action<IUShortPointer, SizeInfo, int, int, IPixelListEditor> action, IUShortPointer rawPixels, SizeInfo sizeInfo, int xBayerOffset, int yBayerOffset, IPixelListEditor result)
            {
                this.action = action;
                this.rawPixels = rawPixels;
                this.sizeInfo = sizeInfo;
                this.xBayerOffset = xBayerOffset;
                this.yBayerOffset = yBayerOffset;
                this.result = result;
            }

            #region ICalculation Members

            public void Calculate()
            {
                this.action(rawPixels, sizeInfo, xBayerOffset, yBayerOffset, result);
            }

            public ushort[] Result
            {
                get { return this.result.RawArray; }
            }

            #endregion
        }
    }
}

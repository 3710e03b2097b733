/*
 * Converts 16-bit pixel values into a byte array twice as long, low byte first, by splitting the
 * work into ICalculation jobs run by the supplied processor. Inputs under 1000 pixels become one
 * job. Larger inputs are cut into nCalc contiguous slices that all write into the same result
 * array from offset 2 * start, so their outputs never overlap. The result array is either new or
 * obtained from an IResultArrayManager, and the job list is reused across calls.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PixelToByteConverter : IPixelToByteConverter
    {
        class CalcInfo : ICalculation
        {
            int start;
            int end;
            double[] pixels;
            byte[] result;

            public CalcInfo(double[] pixels, int start, int end, byte[] result)
            {
                this.pixels = pixels;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public void Calculate()
            {
                int j = 2 * start;
                for (int i = start; i < end; i++)
                {
                    int v = (int)((ushort)pixels[i]);

                    result[j] = (byte)(v & 0xFF);
                    result[j + 1] = (byte)((v >> 8) & 0xFF);

                    j = j + 2;
                }
            }
        }

        /// <summary>
        /// Converts one slice [start, end) of a ushort array. The output index j runs at twice the
        /// pixel index, so the slices line up in the shared result.
        /// </summary>
        class CalcInfo16 : ICalculation
        {
            int start;
            int end;
            ushort[] pixels;
            byte[] result;

            public CalcInfo16(ushort[] pixels, int start, int end, byte[] result)
            {
                this.pixels = pixels;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public void Calculate()
            {
                int j = 2 * start;
                for (int i = start; i < end; i++)
                {
                    int v = (int)(pixels[i]);

                    result[j] = (byte)(v & 0xFF);           // least sig
                    result[j + 1] = (byte)((v >> 8) & 0xFF);// most sig

                    j = j + 2;
                }
            }
        }

        /// <summary>
        /// Same slice conversion, reading through the raw ushort pointer from IUShortPointer. That
        /// memory must stay valid and fixed until Calculate finishes, and pointer reads are not
        /// bounds-checked.
        /// </summary>
        class CalcInfo16Pointer : ICalculation
        {
            int start;
            int end;
            IUShortPointer pointer;
            byte[] result;

            public CalcInfo16Pointer(IUShortPointer pointer, int start, int end, byte[] result)
            {
                this.pointer = pointer;
                this.start = start;
                this.end = end;
                this.result = result;
            }

            public unsafe void Calculate()
            {
                int j = 2 * start;
                ushort* up = pointer.Pointer;

                for (int i = start; i < end; i++)
                {
                    int v = (int)(up[i]);

                    result[j] = (byte)(v & 0xFF);
                    result[j + 1] = (byte)((v >> 8) & 0xFF);

                    j = j + 2;
                }
            }
        }

        /// <summary>
        /// Job list cleared at the start of each Perform, so one converter must not run two Perform
        /// calls at the same time.
        /// </summary>
        SimpleArray<ICalculation> calcList;
        ICalculationProcessor processor;
        /// <summary>
        /// Number of slices used for inputs of 1000 pixels or more.
        /// </summary>
        int nCalc;

        public PixelToByteConverter(ICalculationProcessor processor, int nCalc)
        {
            this.processor = processor;
            this.nCalc = nCalc;

            this.calcList = new SimpleArray<ICalculation>();
        }

        /// <summary>
        /// length is the number of pixels to convert, not the array length, and it may be smaller
        /// than pixels.Length; the result holds 2 * length bytes.
        /// </summary>
        public byte[] Perform(ushort[] pixels, int length, IResultArrayManager<byte> arrayManager = null)
        {
            Performance.App.Start(IxsalinImagePerformanceSections.PixelToByte);

            calcList.Clear();

            byte[] res = GetBytes(length, arrayManager);

            int nPixel = length;

            if (nPixel < 1000)
            {
                calcList.Add(new CalcInfo16(pixels, 0, nPixel, res), true);
            }
            else
            {
                // step rounds up by always adding one, and the last slice is clamped to the end.
                // Example: 1000 pixels with nCalc 4 give step 251 and slices 0-251, 251-502,
                // 502-753 and 753-1000. When nCalc is large, trailing slices can start at or past
                // the end and then convert nothing.
                int step = 1 + nPixel / nCalc;
                for (int i = 0; i < nCalc; i++)
                {
                    int start = i * step;
                    int end = (i + 1) * step;
                    if (end >= nPixel)
                    {
                        end = nPixel;
                    }
                    calcList.Add(new CalcInfo16(pixels, start, end, res), true);
                }
            }
            processor.Process(calcList);

            Performance.App.Stop(IxsalinImagePerformanceSections.PixelToByte);

            return res;
        }

        /// <summary>
        /// Pointer version of the same split; the pointer must address at least length values.
        /// </summary>
        public byte[] Perform(IUShortPointer pointer, int length, IResultArrayManager<byte> arrayManager = null)
        {
            Performance.App.Start(IxsalinImagePerformanceSections.PixelToByte);

            calcList.Clear();

            byte[] res = GetBytes(length, arrayManager);

            int nPixel = length;

            if (nPixel < 1000)
            {
                calcList.Add(new CalcInfo16Pointer(pointer, 0, nPixel, res), true);
            }
            else
            {
                int step = 1 + nPixel / nCalc;
                for (int i = 0; i < nCalc; i++)
                {
                    int start = i * step;
                    int end = (i + 1) * step;
                    if (end >= nPixel)
                    {
                        end = nPixel;
                    }
                    calcList.Add(new CalcInfo16Pointer(pointer, start, end, res), true);
                }
            }
            processor.Process(calcList);

            Performance.App.Stop(IxsalinImagePerformanceSections.PixelToByte);

            return res;
        }

        /// <summary>
        /// With a manager, the 2 * nPixel byte buffer comes from its edit array, and Switch is
        /// called before the buffer is returned. Without a manager, a new array is allocated on
        /// every call.
        /// </summary>
        private byte[] GetBytes(int nPixel, IResultArrayManager<byte> arrayManager)
        {
            if (arrayManager != null)
            {
                byte[] res = arrayManager.GetEditArray(2 * nPixel);

                arrayManager.Switch();

                return res;
            }

            // Old style (no benefit, but not an issue....) new each time....

            return new byte[2 * nPixel];
        }

    }
}

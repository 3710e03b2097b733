/*
 * Holds a running stack for one pixel channel: a float accumulator in an IIxsalinMemoryMappedFile,
 * a 16-bit output list derived from it, and a copy of the output from before the last update. The
 * first Update after construction or Reset loads the frame straight into both buffers. Later
 * updates pass the accumulator and the frame to the IPixelListCombiner and convert the result back
 * into output. RemoveImage rolls the accumulator and output back to the saved copy, so one step
 * back is possible per update.
 */
using Ixsalin.Core;


namespace Ixsalin.Image
{
    public class PixelListStack
    {
        private IIxsalinMemoryMappedFile stack;
        private IPixelListEditor output;
        private IPixelListEditor prevOutput;
        private bool isFirst;
        private IPixelListCombiner imageCombiner;

        public PixelListStack(
          IPixelListCombiner imageCombiner,
          IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
        {
            this.imageCombiner = imageCombiner;
            // Without a memory-mapped file factory, the accumulator and pixels are kept in memory.
            if (memoryMappedFileFactory == null)
            {
                this.stack = new IxsalinMemoryMappedFile("PixelListStack-Stack");
                this.output = (IPixelListEditor)new PixelList();
                this.prevOutput = (IPixelListEditor)new PixelList();
            }
            else
            {
                this.stack = memoryMappedFileFactory.Create("PixelListStack-Stack");
                this.output = (IPixelListEditor)new MemoryMappedPixelList(memoryMappedFileFactory, "PixelListStack-Output");
                this.prevOutput = (IPixelListEditor)new MemoryMappedPixelList(memoryMappedFileFactory, "PixelListStack-PrevOutput");
            }
            this.isFirst = true;
        }

        /// <summary>
        /// Only marks the next Update as first; the buffers are kept and overwritten then.
        /// </summary>
        public void Reset() => this.isFirst = true;

        /// <summary>
        /// Rebuilds the accumulator from prevOutput, so it comes back at 16-bit precision: a saved
        /// pixel of 1203 becomes 1203.0 whatever fraction the accumulator held before. nPixel must
        /// not exceed the size set by the last Update.
        /// </summary>
        public void RemoveImage(int nPixel)
        {
            using (IFloatPointer pointer = this.stack.CreateFloatPointer())
            {
                using (IUShortPointer pixelPointer = this.prevOutput.CreatePixelPointer())
                {
                    unsafe
                    {
                        float* stackPixels = pointer.Pointer;
                        ushort* prevPixels = pixelPointer.Pointer;
                        for (int index = 0; index < nPixel; ++index)
                            stackPixels[index] = (float)prevPixels[index];
                    }
                }
            }
            // Output is restored last, so lists already returned by Update show the earlier
            // pixels.
            this.output.CopyFrom(this.prevOutput);
        }

        public unsafe IPixelList Update(
          IPixelList pixels,
          IImageAlignParameters alignParameters,
          IImageCombinerParameters combineParameters)
        {
            int nmrPixel = pixels.NmrPixel;
            this.SetSize(pixels.Width, pixels.Height);
            // prevOutput is saved before any change, which gives RemoveImage its one-step-back
            // copy.
            this.prevOutput.CopyFrom(this.output);
            using (IFloatPointer pointer = this.stack.CreateFloatPointer())
            {
                using (IUShortPointer pixelPointer = this.output.CreatePixelPointer())
                {
                    float* stackPixels = pointer.Pointer;
                    ushort* outputPixels = pixelPointer.Pointer;
                    // The first frame is copied into output and converted into the float
                    // accumulator, with no combining.
                    if (this.isFirst)
                    {
                        using (IUShortPointer framePointer = pixels.CreatePixelPointer())
                        {
                            ushort* framePixels = framePointer.Pointer;
                            IxsalinFastFuncWrapper.IxsalinFastPixelCopy(framePixels, outputPixels, nmrPixel);
                            IxsalinFastFuncWrapper.IxsalinFastPixelToFloat(framePixels, stackPixels, nmrPixel);
                            this.isFirst = false;
                        }
                    }
                    else
                    {
                        using (IUShortPointer framePointer = pixels.CreatePixelPointer())
                        {
                            // The combiner works on the accumulator with the output's stats and
                            // the align and combine parameters; the accumulator is then converted
                            // back into output.
                            this.imageCombiner.Combine(pointer, framePointer, this.output.Stats, alignParameters, combineParameters);
                            IxsalinFastFuncWrapper.IxsalinFastFloatToPixel(stackPixels, outputPixels, nmrPixel, false);
                        }
                    }
                }
            }
            // The same output list is returned on every call, so earlier returned images see later
            // changes.
            return this.output;
        }

        private void SetSize(int width, int height)
        {
            // The accumulator size is the pixel count times 4, the size of a float: 1920 × 1080 =
            // 2,073,600 pixels needs 8,294,400.
            int nmrPixel = width * height;
            this.stack.SetSize(nmrPixel * 4);
            this.output.SetPixels(width, height);
            this.prevOutput.SetPixels(width, height);
        }

        /// <summary>
        /// Returns the output list itself, whatever width and height are passed.
        /// </summary>
        public IPixelList CreatePrev(int width, int height) => this.output;
    }
}

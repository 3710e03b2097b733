/*
 * Keeps one PixelListStack per colour channel: mono images use only the first, and colour images
 * send red, green and blue through the three with the same align and combine parameters. It
 * records the details of the latest and the previous frame, so the one-step-back image can be
 * rebuilt and RemoveImage knows how many pixels to restore. Reset clears all three stacks and both
 * details, after which CreatePrevMono and CreatePrevColour return null until two frames have been
 * added.
 */
using Ixsalin.Core;


namespace Ixsalin.Image
{
    public class ImagePixelListStack
    {
        private PixelListStack stack1;
        private PixelListStack stack2;
        private PixelListStack stack3;
        private IImageDetails currentDetails;
        private IImageDetails prevDetails;

        public ImagePixelListStack(
          IPixelListCombiner combiner,
          IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
        {
            this.stack1 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.stack2 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.stack3 = new PixelListStack(combiner, memoryMappedFileFactory);
            this.currentDetails = (IImageDetails)null;
            this.prevDetails = (IImageDetails)null;
        }

        public void Reset()
        {
            this.stack1.Reset();
            this.stack2.Reset();
            this.stack3.Reset();
            this.currentDetails = (IImageDetails)null;
            this.prevDetails = (IImageDetails)null;
        }

        public void RemoveImage()
        {
            // No earlier frame is known after a reset or after the first frame, so there is
            // nothing to step back to.
            if (this.prevDetails == null)
                return;
            // All three channel stacks are rolled back with the previous frame's pixel count, even
            // for mono images, where only the first is used.
            int nmrPixel = this.prevDetails.NmrPixel();
            this.stack1.RemoveImage(nmrPixel);
            this.stack2.RemoveImage(nmrPixel);
            this.stack3.RemoveImage(nmrPixel);
        }

        public IMonoImage UpdateMono(
          IMonoImage image,
          IImageAlignParameters alignParameters,
          IImageCombinerParameters combineParameters)
        {
            // Details shift by one frame before the pixels are updated; UpdateColour does the
            // same.
            this.prevDetails = this.currentDetails;
            this.currentDetails = image.Details;
            return new MonoImage(image.Details, this.stack1.Update(image.Pixels, alignParameters, combineParameters), (IHotPixelRemoverMono)null);
        }

        public IMonoImage CreatePrevMono()
        {
            // Pairs the previous frame's details with whatever list stack1.CreatePrev returns.
            return this.prevDetails == null ? null : new MonoImage(this.prevDetails, this.stack1.CreatePrev(this.prevDetails.Width, this.prevDetails.Height), (IHotPixelRemoverMono)null);
        }

        public IColourImage UpdateColour(
          IColourImage image,
          IImageAlignParameters alignParameters,
          IImageCombinerParameters combineParameters)
        {
            this.prevDetails = this.currentDetails;
            this.currentDetails = image.Details;
            IPixelList redPixels = this.stack1.Update(image.RedPixels, alignParameters, combineParameters);
            IPixelList greenPixels = this.stack2.Update(image.GreenPixels, alignParameters, combineParameters);
            IPixelList bluePixels = this.stack3.Update(image.BluePixels, alignParameters, combineParameters);
            return new ColourImage(image.Details, redPixels, greenPixels, bluePixels);
        }

        public IColourImage CreatePrevColour()
        {
            return this.prevDetails == null ? null : new ColourImage(this.prevDetails, this.stack1.CreatePrev(this.prevDetails.Width, this.prevDetails.Height), this.stack2.CreatePrev(this.prevDetails.Width, this.prevDetails.Height), this.stack3.CreatePrev(this.prevDetails.Width, this.prevDetails.Height));
        }
    }
}

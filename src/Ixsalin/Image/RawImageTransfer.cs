using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Hands the latest raw image from one thread to another; the caller holds the lock. The pixels
    /// are copied on Set, as the camera reuses its buffer for the next image, and again on Get, so
    /// the reader works on its own copy while a newer image is set.
    /// </summary>
    public class RawImageTransfer
    {
        private IPixelListEditor inPixels;
        private IPixelListEditor outPixels;
        private IRawImage image;

        public RawImageTransfer(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {
            // Without a memory mapped file factory, pixels are kept in an in-process list.
            if (memoryMappedFileFactory == null)
            {
                inPixels = new PixelList();
            }
            else
            {
                inPixels = new MemoryMappedPixelList(memoryMappedFileFactory, "RawImageTransfer");
            }
            outPixels = new PixelList();
        }

        public void Set(IRawImage image)
        {
            inPixels.CopyFrom(image.Pixels);
            this.image = new RawImage(image.Details, image.Type, inPixels, image.BinningInfo, image.HotPixels);
        }

        public IRawImage Get()
        {
            outPixels.CopyFrom(inPixels);
            return new RawImage(image.Details, image.Type, outPixels, image.BinningInfo, image.HotPixels);
        }
    }
}

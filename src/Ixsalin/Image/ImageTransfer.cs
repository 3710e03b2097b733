using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Hands the latest image from one thread to another; the caller holds the lock.
    /// </summary>
    public class ImageTransfer
    {
        private IImage image;
        private bool changed;

        public ImageTransfer(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {
        }

        public void Set(IImage image)
        {
            this.image = image;
            changed = true;
        }

        /// <summary>
        /// Changed is true only for the first read after a Set.
        /// </summary>
        public IImage Get(out bool changed)
        {
            changed = this.changed;
            this.changed = false;
            return image;
        }
    }
}

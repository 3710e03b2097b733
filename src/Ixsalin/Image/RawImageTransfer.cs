using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Hands the latest raw image from one thread to another; the caller holds the lock.
    /// </summary>
    public class RawImageTransfer
    {
        private IRawImage image;

        public RawImageTransfer(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {
        }

        public void Set(IRawImage image)
        {
            this.image = image;
        }

        public IRawImage Get()
        {
            return image;
        }
    }
}

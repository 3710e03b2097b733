using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Turns each set of filtered display bytes into a new bitmap. Every bitmap made here is a
    /// standard BitmapCreator: the writable type asked for is one this platform does not have.
    /// </summary>
    public class BitmapManager
    {
        public BitmapManager(BitmapType bitmapType, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, IOSHelperImage osHelper)
        {
            UseMemoryMappedFile = new SmartHandler<bool>(false);
        }

        public ISetableSmartHandler<bool> UseMemoryMappedFile { get; private set; }

        public IIxsalinBitmap Update(IIxsalinMemoryMappedFile bytes, ImageType type, IImageDetails details)
        {
            var bitmap = new BitmapCreator();
            bitmap.Update(bytes, type, details);
            return bitmap;
        }
    }
}

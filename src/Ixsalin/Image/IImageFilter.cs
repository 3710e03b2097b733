using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Filters each new image for display: the image before filtering, the filters, and the
    /// resulting bitmap.
    /// </summary>
    public interface IImageFilter
    {
        ISmartHandler<IImage> PreFilter { get; }

        ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; }

        ISmartHandler<IIxsalinBitmap> Bitmap { get; }

        IImageFiltersEditor Filters { get; }
    }
}

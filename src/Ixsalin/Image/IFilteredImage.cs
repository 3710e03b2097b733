using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Display bytes made by the filters, with the type and details needed to read them.
    /// </summary>
    public interface IFilteredImage
    {
        IIxsalinMemoryMappedFile FilterBytes { get; }

        ImageType ImageType { get; }

        IImageDetails ImageDetails { get; }
    }
}

using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Writes images in the bitmap formats (JPEG, PNG, TIFF).
    /// </summary>
    public interface IBitmapSaverPerformer
    {
        bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer);

        bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer);

        bool SaveMono(Stream outStream, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer);

        bool SaveColour(Stream outStream, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer);
    }
}

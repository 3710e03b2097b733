using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A frame ready for display and analysis, mono or debayered colour.
    /// </summary>
    public interface IImage
    {
        IImageDetails Details { get; }

        ImageType Type { get; }

        bool IsSaturated { get; }

        IStats GetUniStats();

        void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false);

        void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false);
    }
}

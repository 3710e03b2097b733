using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Reads FITS frames as display images or raw images.
    /// </summary>
    public interface IFITSReader
    {
        IImage? ReadImage(string path, ref ushort[]? rawPixels, double exposureSecs = 1, int x = 0, int y = 0);

        IRawImage? ReadRawImage(string path, double exposureSecs = 1, int x = 0, int y = 0);

        IRawImage? ReadRawImage(string path, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0);

        IRawImage? ReadRawImage(IIxsalinMemoryMappedFileReader file, IPixelListEditor pixelList, double exposureSecs = 1, int x = 0, int y = 0);

        ImageType DefaultType { get; set; }
    }
}

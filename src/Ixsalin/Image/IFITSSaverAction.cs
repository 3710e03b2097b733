using System.IO;

namespace Ixsalin.Image
{
    /// <summary>
    /// Saves a pixel list as a FITS file.
    /// </summary>
    public interface IFITSSaverAction
    {
        void Save(IPixelList pixels, string path, FITSHeader header, bool is8Bit);

        void Save(IPixelList pixels, Stream outStream, FITSHeader header, bool is8Bit);
    }
}

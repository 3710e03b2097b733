using System.IO;

namespace Ixsalin.Image
{
    /// <summary>
    /// A FITS header read card by card and written as whole 2880-byte blocks.
    /// </summary>
    public interface IFITSHeader
    {
        FITSHeaderAddStatus TryAddLine(string line);

        void WriteTo(StreamWriter writer);

        void AddHeader(string title, string value);
    }
}

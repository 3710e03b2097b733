using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Converts 16-bit pixels to display bytes.
    /// </summary>
    public interface IPixelToByteConverter
    {
        byte[] Perform(ushort[] pixels, int length, IResultArrayManager<byte> arrayManager = null);

        byte[] Perform(IUShortPointer pointer, int length, IResultArrayManager<byte> arrayManager = null);
    }
}

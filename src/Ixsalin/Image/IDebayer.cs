namespace Ixsalin.Image
{
    /// <summary>
    /// Splits a raw Bayer frame into full-size red, green and blue planes.
    /// </summary>
    public interface IDebayer
    {
        void Perform(ushort[] rawPixels, int width, int height, int xBayerOffset, int yBayerOffset, out ushort[] redPixels, out ushort[] greenPixels, out ushort[] bluePixels);
    }
}

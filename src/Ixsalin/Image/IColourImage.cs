namespace Ixsalin.Image
{
    /// <summary>
    /// A debayered image with separate red, green and blue planes.
    /// </summary>
    public interface IColourImage : IImage
    {
        IPixelList RedPixels { get; }

        IPixelList GreenPixels { get; }

        IPixelList BluePixels { get; }
    }
}

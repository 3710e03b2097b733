namespace Ixsalin.Image
{
    /// <summary>
    /// Pixel layout of a frame: one mono plane, or a raw colour (Bayer) frame.
    /// </summary>
    public enum ImageType
    {
        Mono = 0,
        Colour
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Rendering intent of the sRGB chunk.
    /// </summary>
    public enum PNGsRGBRenderingIntent : byte
    {
        Perceptual = 0,
        RelativeColorimetric = 1,
        Saturation = 2,
        AbsoluteColorimetric = 3
    }
}

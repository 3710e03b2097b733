namespace Ixsalin.Image
{
    /// <summary>
    /// The PNG sRGB chunk.
    /// </summary>
    public interface IPNGsRGB
    {
        PNGsRGBRenderingIntent RenderingIntent { get; }
    }
}

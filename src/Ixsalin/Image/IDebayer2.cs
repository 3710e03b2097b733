namespace Ixsalin.Image
{
    /// <summary>
    /// Debayers into the given planes and wraps them as a colour image.
    /// </summary>
    public interface IDebayer2
    {
        IColourImage CreateImage(IImageDetails details, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue);
    }
}

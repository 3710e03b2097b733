namespace Ixsalin.Image
{
    /// <summary>
    /// Debayers into the given planes, applying colour binning, and wraps them as a colour image.
    /// </summary>
    public interface IDebayer3
    {
        IColourImage CreateImage(IImageDetails details, IBinningInfo binningInfo, IPixelList pixels, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue);
    }
}

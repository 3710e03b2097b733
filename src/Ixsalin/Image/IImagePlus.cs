namespace Ixsalin.Image
{
    /// <summary>
    /// An image with its measured FWHM.
    /// </summary>
    public interface IImagePlus
    {
        IImage Image { get; }

        double FWHM { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Measured profile of one star; FWHM is only meaningful when IsValid is true.
    /// </summary>
    public interface IImageStarStats
    {
        bool IsValid { get; }

        double FWHM { get; }
    }
}

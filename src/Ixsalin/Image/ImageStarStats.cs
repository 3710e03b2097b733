namespace Ixsalin.Image
{
    public class ImageStarStats : IImageStarStats
    {
        public static readonly ImageStarStats Invalid = new ImageStarStats(false, 0);

        public ImageStarStats(bool isValid, double fwhm)
        {
            this.IsValid = isValid;
            this.FWHM = fwhm;
        }

        public bool IsValid { get; private set; }

        public double FWHM { get; private set; }
    }
}

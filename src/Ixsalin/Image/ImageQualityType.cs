namespace Ixsalin.Image
{
    public enum ImageQualityType
    {
        RawPixels
    }
}

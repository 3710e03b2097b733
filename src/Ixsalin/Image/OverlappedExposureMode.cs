namespace Ixsalin.Image
{
    public enum OverlappedExposureMode
    {
        None = 0,
        MS = 1,
        Lines = 2
    }
}

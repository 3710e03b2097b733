namespace Ixsalin.Image
{
    public interface ICameraDetails
    {
        int NmrPixelsX { get; }
        int NmrPixelsY { get; }
    }
}

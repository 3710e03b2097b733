namespace Ixsalin.Image
{
    public interface IFWHM2DCalculator
    {
        IFWHM2D Calculate(IPixelList pixels, int x, int y);
    }
}

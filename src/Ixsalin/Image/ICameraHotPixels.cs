namespace Ixsalin.Image
{
    public interface ICameraHotPixels
    {
    }
}

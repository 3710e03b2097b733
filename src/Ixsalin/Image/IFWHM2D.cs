namespace Ixsalin.Image
{
    public interface IFWHM2D
    {
    }
}

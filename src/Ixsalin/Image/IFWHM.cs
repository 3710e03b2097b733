namespace Ixsalin.Image
{
    public interface IFWHM
    {
    }
}

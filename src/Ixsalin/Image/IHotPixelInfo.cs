namespace Ixsalin.Image
{
    public interface IHotPixelInfo
    {
    }
}

namespace Ixsalin.Image
{
    public interface IFWHMSettings
    {
    }
}

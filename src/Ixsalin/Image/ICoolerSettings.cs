namespace Ixsalin.Image
{
    public interface ICoolerSettings
    {
    }
}

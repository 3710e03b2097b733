namespace Ixsalin.Image
{
    public interface ICameraSettings
    {
    }
}

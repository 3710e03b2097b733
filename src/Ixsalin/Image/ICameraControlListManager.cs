namespace Ixsalin.Image
{
    public interface ICameraControlListManager
    {
    }
}

namespace Ixsalin.Image
{
    public interface IManagableRealCamera : IManagableCamera, IRealCamera
    {
    }
}

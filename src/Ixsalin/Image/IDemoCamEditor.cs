namespace Ixsalin.Image
{
    public interface IDemoCamEditor : IManagableCamera, IAvailableCamera
    {
    }
}

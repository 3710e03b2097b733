namespace Ixsalin.Image
{
    public interface IAvailableCamera
    {
        string SerialNumber { get; }
        string Name { get; }
        CameraType Type { get; }
        int DeviceNumber { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraListManager : ICameraList
    {
        event SimpleHandler AvailableCamerasChanged;

        IControlableCamera CreateCamera(string serialNumber);
        IRealCamera CreateRealCamera(string serialNumber);
        bool RemoveCamera(string serialNumber);
    }
}

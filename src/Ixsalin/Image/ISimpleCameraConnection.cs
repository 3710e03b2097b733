using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISimpleCameraConnection
    {
        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<string> CameraName { get; }
        ISmartHandler<string> SerialNumber { get; }
    }
}

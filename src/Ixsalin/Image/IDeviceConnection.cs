using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Connection state of a device with its connect and disconnect toggle.
    /// </summary>
    public interface IDeviceConnection
    {
        ISmartToggle ConnectToggle { get; }

        ISmartHandler<DeviceConnectionStatus> Status { get; }

        ISmartHandler<bool> IsConnected { get; }

        ISmartHandler<string> ErrorMessage { get; }
    }
}

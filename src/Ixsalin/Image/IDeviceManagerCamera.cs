using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Lists the cameras that can be chosen and connects the selected one.
    /// </summary>
    public interface IDeviceManagerCamera : IArray<IDevice>
    {
        ISmartToggle ConnectDisconnectToggle { get; }

        ISetableSmartHandler<IDevice> SelectedDevice { get; }

        ICamera2 Camera { get; }

        ISetableSmartHandler<bool> AllowMockGuider { get; }

        ISetableSmartHandler<string> MockCameraImage { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFilterWheelManager
    {
        ISetableSmartHandler<FilterWheelSource> Type { get; }

        IFilterWheel FilterWheel { get; }

        IDeviceManagerFilterWheel DeviceManager { get; }

        ISmartToggle ConnectDisconnectToggle { get; }
    }
}

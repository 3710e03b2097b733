using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Lists the filter wheels that can be chosen and connects the selected one.
    /// </summary>
    public interface IDeviceManagerFilterWheel : IArray<IDevice>
    {
        ISmartToggle ConnectDisconnectToggle { get; }

        ISetableSmartHandler<IDevice> SelectedDevice { get; }

        IFilterWheel FilterWheel { get; }
    }
}

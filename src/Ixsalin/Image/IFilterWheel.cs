using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFilterWheel
    {
        IDeviceConnection Connection { get; }

        ISmartHandler<string> SerialNumber { get; }

        ISmartHandler<FilterWheelType> Type { get; }

        ISmartHandler<int> NmrPosition { get; }

        ISmartHandler<int> Position { get; }

        ISetableSmartHandler<int> Target { get; }

        ISmartHandler<FilterWheelState> State { get; }

        IFilters Filters { get; }
    }
}

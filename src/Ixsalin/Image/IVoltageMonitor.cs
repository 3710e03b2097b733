using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IVoltageMonitor
    {
        ISmartHandler<bool> HasVoltageMonitor { get; }
        ISmartHandler<double> Voltage { get; }
        ISetableSmartHandler<bool> AllowUpdates { get; }
    }
}

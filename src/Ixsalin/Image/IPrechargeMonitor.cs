using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPrechargeMonitor
    {
        ISmartHandler<bool> HasPrechargeMonitor { get; }
        ISmartHandler<int> Precharge { get; }
        ISetableSmartHandler<bool> AllowUpdates { get; }
    }
}

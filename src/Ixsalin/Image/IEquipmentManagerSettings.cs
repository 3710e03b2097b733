using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IEquipmentManagerSettings
    {
        ISetableSmartHandler<bool> AutoConnect { get; }
    }
}

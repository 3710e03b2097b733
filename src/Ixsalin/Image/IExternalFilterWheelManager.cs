using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The external filter wheels currently reported by the driver.
    /// </summary>
    public interface IExternalFilterWheelManager : IArray<IFilterWheel>
    {
    }
}

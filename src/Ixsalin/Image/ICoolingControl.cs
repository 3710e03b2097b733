using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICoolingControl
    {
        ISmartHandler<bool> HasCooling { get; }
        ISmartHandler<ArtemisCoolingStatus> Status { get; }
        ISmartHandler<double> Temperature { get; }
        ISmartHandler<double> Power { get; }
        ISmartHandler<double> Delta { get; }
        ISmartRangeInt SetPoint { get; }
        ISmartToggle OnOffSwitch { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IOverlappedExposureControl
    {
        ISmartHandler<bool> HasOverlappedExposure { get; }
        ISmartHandler<bool> HasShortMode { get; }
        ISetableSmartHandler<OverlappedExposureMode> Mode { get; }
        ISmartRangeInt MS { get; }
        ISmartRangeInt Lines { get; }
        ISmartHandler<double> Gap { get; }
    }
}

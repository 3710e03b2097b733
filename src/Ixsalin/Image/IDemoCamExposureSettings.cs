using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDemoCamExposureSettings
    {
        ISmartRangeTimeSpan ExposureTime { get; }
        ISmartRangeInt Binning { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDemoCam2 : ICamera2
    {
        IDemoCamReplayControl ReplayControl { get; }
        ISetableSmartHandler<bool> IsOn { get; }
        ISetableSmartHandler<bool> SaveRawData { get; }
        ISetableSmartHandler<bool> SetExposureSettings { get; }
        ISetableSmartHandler<bool> SetStackingSettings { get; }
        ISetableSmartHandler<bool> IgnoreExposureTime { get; }
    }
}

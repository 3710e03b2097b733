using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IExposureSettingsDetails
    {
        ISmartRangeDouble ExposureSecs { get; }
        ISmartRangeInt Binning { get; }
        ISetableSmartHandler<CameraSpecificOptionsGOPresetMode> Preset { get; }
        ISmartRangeInt Gain { get; }
        ISmartRangeInt Offset { get; }
        ISetableSmartHandler<bool> Preview { get; }
        ISetableSmartHandler<bool> DarkMode { get; }
        ISetableSmartHandler<bool> CDC { get; }
        ISetableSmartHandler<bool> PadData { get; }
        ISetableSmartHandler<bool> EvenIllumination { get; }
        ISetableSmartHandler<bool> AllowLongExposure { get; }
        ISetableSmartHandler<bool> UseExtraLongExposure { get; }
        ISetableSmartHandler<CameraSpecificOptionsE2VADCSelect> ADCSelect { get; }
    }
}

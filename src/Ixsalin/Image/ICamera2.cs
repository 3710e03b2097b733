using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICamera2 : ICameraDetails2, IExposureParams2
    {
        IDeviceConnection Connection { get; }

        ISmartHandler<CameraStatus> Status { get; }
        ISmartHandler<DateTime> ExposureStartTime { get; }
        ISmartHandler<DateTime> ExposureEndTime { get; }
        ISmartHandler<int> DownloadPercent { get; }
        ISmartHandler<double> FastModeFPS { get; }
        ISetableSmartHandler<CameraExposureMode> ExposureMode { get; }

        ISmartToggle StartStopImage { get; }
        ISmartFunction<IRawImage> ImageGenerated { get; }

        ICoolingControl CoolingControl { get; }
        IAmpControl Amplifier { get; }
        ICameraSpecificOptions CameraSpecificOptions { get; }
        ICameraGain CameraGain { get; }
        ICameraColumnRepair ColumnRepair { get; }
        IDarkModeControl DarkModeControl { get; }
        IEEPDevice EEPDevice { get; }
        IFilterWheel FilterWheel { get; }
        IFirmwareUploader FirmwareUploader { get; }
        IGuiderControl GuiderControl { get; }
        IOverlappedExposureControl OverlappedExposureControl { get; }
        IPrechargeMonitor PrechargeMonitor { get; }
        IPreviewModeControl PreviewModeControl { get; }
        ICameraShutterControl ShutterControl { get; }
        IVoltageMonitor VoltageMonitor { get; }
        IWindowHeater WindowHeater { get; }

        IRawImage TakeQuickImage(TimeSpan time);
        void SetImagePixelList(IPixelListEditor pixels);
        void SetImageTrigger(IImageTrigger trigger);
        void Disconnect();
    }
}

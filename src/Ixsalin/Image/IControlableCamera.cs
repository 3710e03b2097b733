using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IControlableCamera : ICamera
    {
        IExposureParams ExposureParams { get; }
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<CameraStatus> Status { get; }
        ISmartHandler<CameraColourMode> ColourMode { get; }
        ISmartFunction<IRawImage> ImageGenerated { get; }
        ICoolingControl CoolingControl { get; }
        IGuiderControl GuiderControl { get; }

        bool Connect();
        void Disconnect();
        void TakeImage(IExposureParams exposureParams);
        void CancelImage();
    }
}

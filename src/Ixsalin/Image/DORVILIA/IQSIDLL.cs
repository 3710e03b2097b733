using System.Text;

namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// The calls into the DORVILIA camera library. A camera is reached through a handle from
    /// CreateHandle, chosen by SetSerialNumber and opened by Connect; the calls return false when
    /// they fail.
    /// </summary>
    public interface IQSIDLL
    {
        uint CreateHandle();
        bool ReleaseHandle(uint handle);
        bool AvailableCameraCount(uint handle, out int count);
        bool AvailableCameras(uint handle, ref string[] serialNumbers, int maxCameras);
        bool SetSerialNumber(uint handle, string serialNumber, int length);
        bool Connect(uint handle);
        bool Disconnect(uint handle);
        bool GetConnectedState(uint handle, ref bool connected);

        bool GetModelName(uint handle, out string modelName, int length);
        bool GetSerialNumber(uint handle, out string serialNumber, int length);
        bool GetDescription(uint handle, ref StringBuilder description, int length);
        bool GetImageSizeX(uint handle, out int width);
        bool GetImageSizeY(uint handle, out int height);
        bool GetPixelSizeX(uint handle, ref double microns);
        bool GetPixelSizeY(uint handle, ref double microns);

        bool Bin(uint handle, int xBin, int yBin);
        bool GetBinX(uint handle, out int xBin);
        bool GetBinY(uint handle, out int yBin);
        bool Subframe(uint handle, int x, int y, int width, int height);
        bool GetImageStartX(uint handle, out int x);
        bool GetImageStartY(uint handle, out int y);
        bool GetImageNumX(uint handle, out int nx);
        bool GetImageNumY(uint handle, out int ny);
        bool StartExposure(uint handle, double seconds, bool light);
        bool StopExposure(uint handle);
        bool GetCameraState(uint handle, out DORVILIA_CameraState state);
        bool GetImageReady(uint handle, out bool ready);
        unsafe bool ReadImage(uint handle, ushort* pixels, int length);

        bool GetCanSetCCDTemperature(uint handle, out bool canSet);
        bool GetCCDTemperature(uint handle, ref double temperature);
        bool GetCCDTemperatureSetpoint(uint handle, out double setPoint);
        bool SetCCDTemperatureSetpoint(uint handle, double setPoint);
        bool GetCoolerOn(uint handle, out bool isOn);
        bool SetCoolerOn(uint handle, bool on);
        bool GetCanGetCoolerPower(uint handle, out bool canGet);
        bool GetCoolerPower(uint handle, out double power);

        bool GetHasFilterWheel(uint handle, out bool hasFilterWheel);
        bool GetFilterWheelPositionCount(uint handle, out int count);
        bool GetFilterWheelPosition(uint handle, out int position);
        bool SetFilterWheelPosition(uint handle, int position);

        bool GetCanPulseGuide(uint handle, out bool canPulseGuide);
        bool PulseGuide(uint handle, DORVILIA_GuideDirection direction, int ms);

        bool GetHasShutter(uint handle, out bool hasShutter);
        bool ManualShutterOpen(uint handle, bool open);

        bool GetCanSetGainMode(uint handle, out bool canSet);
        bool GetGainMode(uint handle, out DORVILIA_GainMode mode);
        bool SetGainMode(uint handle, DORVILIA_GainMode mode);
        bool GetFanMode(uint handle, out DORVILIA_FanMode mode);
        bool SetFanMode(uint handle, DORVILIA_FanMode mode);
        bool GetCanSetLEDEnabled(uint handle, out bool canSet);
        bool GetLEDEnabled(uint handle, out bool enabled);
        bool SetLEDEnabled(uint handle, bool enabled);
        bool GetCanSetSoundEnabled(uint handle, out bool canSet);
        bool GetSoundEnabled(uint handle, out bool enabled);
        bool SetSoundEnabled(uint handle, bool enabled);
        bool GetCanSetShutterPriorityEx(uint handle, out bool canSet);
        bool GetShutterPriority(uint handle, out DORVILIA_ShutterPriority priority);
        bool SetShutterPriority(uint handle, DORVILIA_ShutterPriority priority);
        bool GetCanSetAntiBlooming(uint handle, out bool canSet);
        bool GetAntiBlooming(uint handle, out DORVILIA_AntiBloom antiBloom);
        bool SetAntiBlooming(uint handle, DORVILIA_AntiBloom antiBloom);
        bool GetCanSetPreExposureFlush(uint handle, out bool canSet);
        bool GetPreExposureFlush(uint handle, out DORVILIA_PreExposureFlush flush);
        bool SetPreExposureFlush(uint handle, DORVILIA_PreExposureFlush flush);
        bool GetCanSetReadoutSpeed(uint handle, out bool canSet);
        bool GetReadoutSpeed(uint handle, out DORVILIA_ReadoutSpeed speed);
        bool SetReadoutSpeed(uint handle, DORVILIA_ReadoutSpeed speed);
        bool GetMaskPixels(uint handle, out bool enabled);
        bool SetMaskPixels(uint handle, bool enabled);
        bool GetPixelMaskEx(uint handle, out DORVILIAPixelMasks masks);
        bool SetPixelMaskEx(uint handle, DORVILIAPixelMasks masks);
    }
}

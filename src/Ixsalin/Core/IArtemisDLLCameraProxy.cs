/*
 * One camera behind a fixed handle, so its calls take neither the handle nor the device index that
 * IArtemisDLL needs. Most operations return ArtemisError with readings as out parameters, while
 * status queries, column repair, gain and the firmware capability check return plain values or
 * bool. Temperature, EEPROM and camera-specific option work is split into separate proxies reached
 * through properties.
 */
using System;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public interface IArtemisDLLCameraProxy
    {
        IntPtr Handle { get; }
        /// <summary>
        /// Connection is a property here rather than a call that takes a handle.
        /// </summary>
        bool IsConnected { get; }
        ArtemisError CameraSerial(out int flags, out int serial);
        ArtemisError ColourProperties(out ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY);
        ArtemisError Properties(out ArtemisPropertiesWrapper properties);
        ArtemisError StartExposure(float seconds);
        ArtemisError AbortExposure();
        ArtemisError StopExposure();
        bool ImageReady();
        bool ImageFailed();
        ArtemisCameraState CameraState();
        int DownloadPercent();
        ArtemisError GetImageData(out int x, out int y, out int w, out int h, out int binx, out int biny);
        IntPtr ImageBuffer();
        ArtemisError Bin(int x, int y);
        ArtemisError GetBin(out int x, out int y);
        ArtemisError GetMaxBin(out int x, out int y);
        ArtemisError GetSubframe(out int x, out int y, out int w, out int h);
        ArtemisError Subframe(int x, int y, int w, int h);
        ArtemisError SubframePos(int x, int y);
        ArtemisError SubframeSize(int w, int h);
        ArtemisError SetSubSample(bool bSub);
        ArtemisError AutoAdjustBlackLevel(bool bEnable);
        IArray<int> GetColumnRepairColumns();
        bool SetColumnRepairColumns(IArray<int> columns);
        bool ClearColumnRepairColumns();
        bool SetColumnRepairFixColumns(bool fix);
        bool GetColumnRepairFixColumns();
        bool GetColumnRepairCanFixColumns();
        bool GetGain(bool isPreview, out int gain, out int offset);
        bool HasGain();
        bool SetGain(bool isPreview, int gain, int offset);
        bool CanUploadFirmware();
        ArtemisError UploadFirmware(string fileName);
        /// <summary>
        /// Shutter capability checks return ArtemisError too, with the answer passed back through
        /// an out bool.
        /// </summary>
        ArtemisError CanControlShutter(out bool canControl);
        ArtemisError OpenShutter();
        ArtemisError CloseShutter();
        ArtemisError CanSetShutterSpeed(out bool canSetShutterSpeed);
        ArtemisError GetShutterSpeed(out int speed);
        ArtemisError SetShutterSpeed(int speed);
        /// <summary>
        /// Each property exposes a separate interface for its own area of camera work.
        /// </summary>
        IArtemisDLLTemperatureControlProxy TemperatureControl { get; }
        IArtemisDLLEEPDevice2Proxy EEPDevice { get; }
        IArtemisDLLCameraSpecificOptionsProxy CameraSpecificOptions { get; }
    }
}

/*
 * Wraps the native camera library from ArtemisDLL.NET behind one interface that also supports
 * shutdown. Device enumeration takes an int device index, camera work takes the IntPtr handle
 * returned by Connect or QuickConnect, and filter-wheel work takes the handle from EFWConnect.
 * Disconnect, DisconnectAll and EFWDisconnect end those connections. Most calls report success as
 * bool and return readings through out parameters, while the camera-specific option, EEPROM,
 * firmware and cooling-info calls can return ArtemisError instead.
 */
using System;
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public interface IArtemisDLL
        : IShutdown
    {
        ISmartHandler<bool> IsConnectedToService { get; }
        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }
        /// <summary>
        /// Both return a handle for the device index, which IsConnected and ConnectionState then
        /// take.
        /// </summary>
        IntPtr Connect(int device);
        IntPtr QuickConnect(int device);
        ArtemisCameraConnectionState ConnectionState(IntPtr handle);
        bool IsConnected(IntPtr handle);
        bool Disconnect(IntPtr handle);
        bool DisconnectAll();
        bool Amplifier(IntPtr handle, bool isOn);
        bool SetAmplifierSwitched(IntPtr handle, bool isOn);
        bool CameraSerial(IntPtr handle, out int flags, out int serial);
        bool Properties(IntPtr handle, out ArtemisPropertiesWrapper properties);
        bool ColourProperties(IntPtr handle, out ArtemisColourType colourType, out int normalOffsetX, out int normalOffsetY, out int previewOffsetX, out int previewOffsetY);
        bool DeviceName(int device, out string name);
        bool DeviceSerial(int device, out string serial);
        bool DeviceIsCamera(int device);
        bool DeviceHasFilterWheel(int device);
        bool DevicePresent(int device);
        bool DeviceGetVIDPID(int device, out int vid, out int pid);
        int RefreshDevicesCount();
        bool HasCameraSpecificOption(IntPtr handle, ushort id);
        /// <summary>
        /// dataLength sets how many bytes to request, and the bytes come back in outData.
        /// </summary>
        ArtemisError CameraSpecificOptionGetData(IntPtr handle, ushort id, int dataLength, out IArray<byte> outData);
        ArtemisError CameraSpecificOptionSetData(IntPtr handle, ushort id, IArray<byte> data);
        IArray<int> GetColumnRepairColumns(IntPtr handle);
        bool SetColumnRepairColumns(IntPtr handle, IArray<int> columns);
        bool ClearColumnRepairColumns(IntPtr handle);
        bool SetColumnRepairFixColumns(IntPtr handle, bool fix);
        bool GetColumnRepairFixColumns(IntPtr handle);
        bool GetColumnRepairCanFixColumns(IntPtr handle);
        bool CanInteractWithEEPROM(IntPtr handle);
        /// <summary>
        /// address sets the start; a read takes its byte count from length, while a write has no
        /// length and goes by the data array.
        /// </summary>
        ArtemisError WriteToEEPROM(IntPtr handle, int address, IArray<byte> data);
        ArtemisError ReadFromEEPROM(IntPtr handle, int address, int length, out IArray<byte> data);
        /// <summary>
        /// Two units for the same start: StartExposure takes float seconds and StartExposureMS
        /// whole milliseconds, so 1.5 s becomes 1500 ms.
        /// </summary>
        bool StartExposure(IntPtr handle, float seconds);
        bool StartExposureMS(IntPtr handle, int ms);
        bool AbortExposure(IntPtr handle);
        bool StopExposure(IntPtr handle);
        bool ImageReady(IntPtr handle);
        bool ImageFailed(IntPtr handle);
        ArtemisCameraState CameraState(IntPtr handle);
        float ExposureTimeRemaining(IntPtr handle);
        int DownloadPercent(IntPtr handle);
        bool GetImageData(IntPtr handle, out int x, out int y, out int width, out int height, out int binx, out int biny);
        /// <summary>
        /// ImageBuffer returns a library-side pointer, while GetImageBuffer writes into a ushort
        /// buffer the caller supplies, with nPixel as its pixel count.
        /// </summary>
        IntPtr ImageBuffer(IntPtr handle);
        unsafe bool GetImageBuffer(IntPtr handle, ushort* pixels, int nPixel);
        float LastExposureDuration(IntPtr handle);
        string LastStartTime(IntPtr handle);
        bool HasFastMode(IntPtr handle);
        bool StartFastExposure(IntPtr handle, int ms);
        /// <summary>
        /// Registers a library delegate for exposures started by StartFastExposure.
        /// </summary>
        bool SetFastCallback(IntPtr handle, ArtemisSetFastCallback func);
        /// <summary>
        /// Setters take x and y or w and h, and getters return the same values through out
        /// parameters.
        /// </summary>
        bool Bin(IntPtr handle, int x, int y);
        bool GetBin(IntPtr handle, out int x, out int y);
        bool GetMaxBin(IntPtr handle, out int x, out int y);
        bool GetSubframe(IntPtr handle, out int x, out int y, out int w, out int h);
        bool Subframe(IntPtr handle, int x, int y, int w, int h);
        bool SubframePos(IntPtr handle, int x, int y);
        bool SubframeSize(IntPtr handle, int w, int h);
        bool SetSubSample(IntPtr handle, bool isOn);
        bool SetPreview(IntPtr handle, bool isOn);
        bool GetDarkMode(IntPtr handle);
        bool SetDarkMode(IntPtr handle, bool bEnable);
        bool AutoAdjustBlackLevel(IntPtr handle, bool isOn);
        /// <summary>
        /// moving is an int here, while EFWGetPosition reports isMoving as a bool.
        /// </summary>
        bool FilterWheelInfo(IntPtr handle, out int nFilter, out int moving, out int currentPosition, out int targetPosition);
        bool FilterWheelMove(IntPtr handle, int targetPos);
        /// <summary>
        /// External wheel calls take an index until EFWConnect returns a handle for the rest.
        /// </summary>
        bool EFWIsPresent(int i);
        IntPtr EFWConnect(int i);
        bool EFWDisconnect(IntPtr handle);
        bool EFWGetDetails(IntPtr handle, out ArtemisExternalFilterWheelType type, out string serialNumber);
        int EFWNmrPosition(IntPtr handle);
        bool EFWSetPosition(IntPtr handle, int iPosition);
        bool EFWGetPosition(IntPtr handle, out int iPosition, out bool isMoving);
        bool CanUploadFirmware(IntPtr handle);
        /// <summary>
        /// Two upload forms: one returns bool and passes the error out, the other returns the error
        /// alone.
        /// </summary>
        bool UploadFirmware(IntPtr handle, string fileName, out ArtemisError error);
        ArtemisError UploadFirmware(IntPtr handle, string fileName);
        /// <summary>
        /// isPreview selects which gain and offset pair is read or written.
        /// </summary>
        bool GetGain(IntPtr handle, bool isPreview, out int gain, out int offset);
        bool HasGain(IntPtr handle);
        bool SetGain(IntPtr handle, bool isPreview, int gain, int offset);
        int GuidePort(IntPtr handle, int nibble);
        int Guide(IntPtr handle, int axis);
        int PulseGuide(IntPtr handle, int axis, int ms);
        int StopGuiding(IntPtr handle);
        /// <summary>
        /// The gap is read back as a double but set either in float milliseconds or in whole lines.
        /// </summary>
        bool HasOverlappedExposure(IntPtr handle, out bool hasShort);
        bool SetOverlappedNone(IntPtr handle);
        bool SetOverlappedMS(IntPtr handle, float ms);
        bool SetOverlappedLines(IntPtr handle, int lines);
        double GetOverlappedGap(IntPtr handle);
        bool HasPrechargeMonitor(IntPtr handle);
        bool GetPrecharge(IntPtr handle, out int voltage);
        bool CanControlShutter(IntPtr handle);
        bool OpenShutter(IntPtr handle);
        bool CloseShutter(IntPtr handle);
        bool CanSetShutterSpeed(IntPtr handle);
        int GetShutterSpeed(IntPtr handle);
        bool SetShutterSpeed(IntPtr handle, int speed);
        /// <summary>
        /// iSensor indexes the sensors whose count GetNmrTemperatureSensors returns.
        /// </summary>
        bool GetTemperatureSensorInfo(IntPtr handle, int iSensor, out double temperature);
        bool GetNmrTemperatureSensors(IntPtr handle, out int nSensor);
        /// <summary>
        /// setPoint is a double here but an int in CoolingInfo.
        /// </summary>
        bool SetCooling(IntPtr handle, double setPoint);
        ArtemisError CoolingInfo(IntPtr handle, out int flags, out int level, out int minLevel, out int maxLevel, out int setPoint);
        bool CoolerWarmUp(IntPtr handle);
        bool GetWindowHeaterPower(IntPtr handle, out int windowHeaterPower);
        bool SetWindowHeaterPower(IntPtr handle, int windowHeaterPower);
        bool HasVoltageMonitor(IntPtr handle);
        bool GetVoltage(IntPtr handle, out float voltage);
        bool HighPriority(IntPtr handle, bool isOn);
    }
}

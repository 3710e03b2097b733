using ArtemisDLL.NET;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixsalin.Core
{
    /// <summary>
    /// Entry points of the camera driver library, as ArtemisDLLWrapper calls them.
    /// </summary>
    internal static class ArtemisPInvoke
    {
        private const string DLLPath = "libatikcameras.dylib";

        #region General

        [DllImport(DLLPath, EntryPoint = "ArtemisShutdown")]
        internal static extern void ArtemisShutdown();

        [DllImport(DLLPath, EntryPoint = "ArtemisAPIVersion")]
        internal static extern int ArtemisAPIVersion();

        [DllImport(DLLPath, EntryPoint = "ArtemisDLLVersion")]
        internal static extern int ArtemisDLLVersion();

        #endregion

        #region Connection

        [DllImport(DLLPath, EntryPoint = "ArtemisConnect")]
        internal static extern IntPtr ArtemisConnect(int device);

        [DllImport(DLLPath, EntryPoint = "ArtemisQuickConnect")]
        internal static extern IntPtr ArtemisQuickConnect(int device);

        [DllImport(DLLPath, EntryPoint = "ArtemisCameraConnectionState")]
        internal static extern int ArtemisCameraConnectionState(IntPtr handle, ref ArtemisCameraConnectionState state);

        [DllImport(DLLPath, EntryPoint = "ArtemisIsConnected")]
        internal static extern bool ArtemisIsConnected(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisDisconnect")]
        internal static extern bool ArtemisDisconnect(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisDisconnectAll")]
        internal static extern bool ArtemisDisconnectAll();

        #endregion

        #region Camera Info

        [DllImport(DLLPath, EntryPoint = "ArtemisCameraSerial")]
        internal static extern int ArtemisCameraSerial(IntPtr handle, out int flags, out int serial);

        [DllImport(DLLPath, EntryPoint = "ArtemisProperties")]
        internal static extern int ArtemisProperties(IntPtr handle, ref ArtemisPropertiesWrapper properties);

        [DllImport(DLLPath, EntryPoint = "ArtemisColourProperties")]
        internal static extern int ArtemisColourProperties(IntPtr handle, ref ArtemisColourType colourType, ref int normalOffsetX, ref int normalOffsetY, ref int previewOffsetX, ref int previewOffsetY);

        #endregion

        #region Device List

        [DllImport(DLLPath, EntryPoint = "ArtemisDeviceName")]
        internal static extern bool ArtemisDeviceName(int device, StringBuilder name);

        [DllImport(DLLPath, EntryPoint = "ArtemisDeviceSerial")]
        internal static extern bool ArtemisDeviceSerial(int device, StringBuilder serial);

        [DllImport(DLLPath, EntryPoint = "ArtemisDeviceIsCamera")]
        internal static extern bool ArtemisDeviceIsCamera(int device);

        [DllImport(DLLPath, EntryPoint = "ArtemisDeviceHasFilterWheel")]
        internal static extern bool ArtemisDeviceHasFilterWheel(int device);

        [DllImport(DLLPath, EntryPoint = "ArtemisDevicePresent")]
        internal static extern bool ArtemisDevicePresent(int device);

        [DllImport(DLLPath, EntryPoint = "ArtemisDeviceGetVIDPID")]
        internal static extern int ArtemisDeviceGetVIDPID(int device, out int vid, out int pid);

        [DllImport(DLLPath, EntryPoint = "ArtemisRefreshDevicesCount")]
        internal static extern int ArtemisRefreshDevicesCount();

        #endregion

        #region Exposures

        [DllImport(DLLPath, EntryPoint = "ArtemisStartExposure")]
        internal static extern int ArtemisStartExposure(IntPtr handle, float seconds);

        [DllImport(DLLPath, EntryPoint = "ArtemisStartExposureMS")]
        internal static extern int ArtemisStartExposureMS(IntPtr handle, int ms);

        [DllImport(DLLPath, EntryPoint = "ArtemisAbortExposure")]
        internal static extern int ArtemisAbortExposure(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisStopExposure")]
        internal static extern int ArtemisStopExposure(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisImageReady")]
        internal static extern bool ArtemisImageReady(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisImageFailed")]
        internal static extern bool ArtemisImageFailed(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisCameraState")]
        internal static extern int ArtemisCameraState(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisExposureTimeRemaining")]
        internal static extern float ArtemisExposureTimeRemaining(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisDownloadPercent")]
        internal static extern int ArtemisDownloadPercent(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetImageData")]
        internal static extern int ArtemisGetImageData(IntPtr handle, ref int x, ref int y, ref int width, ref int height, ref int binx, ref int biny);

        [DllImport(DLLPath, EntryPoint = "ArtemisImageBuffer")]
        internal static extern IntPtr ArtemisImageBuffer(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetImageBuffer")]
        internal static extern unsafe int ArtemisGetImageBuffer(IntPtr handle, ushort* pixels, int nPixel);

        [DllImport(DLLPath, EntryPoint = "ArtemisLastExposureDuration")]
        internal static extern float ArtemisLastExposureDuration(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisLastStartTime")]
        internal static extern IntPtr ArtemisLastStartTime(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisLastStartTimeMilliseconds")]
        internal static extern int ArtemisLastStartTimeMilliseconds(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisHasFastMode")]
        internal static extern bool ArtemisHasFastMode(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisStartFastExposure")]
        internal static extern bool ArtemisStartFastExposure(IntPtr handle, int ms);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetFastCallback")]
        internal static extern bool ArtemisSetFastCallback(IntPtr handle, ArtemisSetFastCallback callback);

        #endregion

        #region Cooling

        [DllImport(DLLPath, EntryPoint = "ArtemisTemperatureSensorInfo")]
        internal static extern int ArtemisTemperatureSensorInfo(IntPtr handle, int sensor, ref int temperature);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetCooling")]
        internal static extern int ArtemisSetCooling(IntPtr handle, int setPoint);

        [DllImport(DLLPath, EntryPoint = "ArtemisCoolingInfo")]
        internal static extern int ArtemisCoolingInfo(IntPtr handle, ref int flags, ref int level, ref int minLevel, ref int maxLevel, ref int setPoint);

        [DllImport(DLLPath, EntryPoint = "ArtemisCoolerWarmUp")]
        internal static extern int ArtemisCoolerWarmUp(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetWindowHeaterPower")]
        internal static extern int ArtemisGetWindowHeaterPower(IntPtr handle, ref int windowHeaterPower);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetWindowHeaterPower")]
        internal static extern int ArtemisSetWindowHeaterPower(IntPtr handle, int windowHeaterPower);

        #endregion

        #region Camera Settings

        [DllImport(DLLPath, EntryPoint = "ArtemisGetGain")]
        internal static extern int ArtemisGetGain(IntPtr handle, bool isPreview, ref int gain, ref int offset);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetGain")]
        internal static extern int ArtemisSetGain(IntPtr handle, bool isPreview, int gain, int offset);

        [DllImport(DLLPath, EntryPoint = "ArtemisAmplifier")]
        internal static extern int ArtemisAmplifier(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetAmplifierSwitched")]
        internal static extern bool ArtemisGetAmplifierSwitched(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetAmplifierSwitched")]
        internal static extern int ArtemisSetAmplifierSwitched(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisBin")]
        internal static extern int ArtemisBin(IntPtr handle, int x, int y);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetBin")]
        internal static extern int ArtemisGetBin(IntPtr handle, ref int x, ref int y);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetMaxBin")]
        internal static extern int ArtemisGetMaxBin(IntPtr handle, ref int x, ref int y);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetSubframe")]
        internal static extern int ArtemisGetSubframe(IntPtr handle, ref int x, ref int y, ref int w, ref int h);

        [DllImport(DLLPath, EntryPoint = "ArtemisSubframe")]
        internal static extern int ArtemisSubframe(IntPtr handle, int x, int y, int w, int h);

        [DllImport(DLLPath, EntryPoint = "ArtemisSubframePos")]
        internal static extern int ArtemisSubframePos(IntPtr handle, int x, int y);

        [DllImport(DLLPath, EntryPoint = "ArtemisSubframeSize")]
        internal static extern int ArtemisSubframeSize(IntPtr handle, int w, int h);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetSubSample")]
        internal static extern int ArtemisSetSubSample(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetPreview")]
        internal static extern int ArtemisSetPreview(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetDarkMode")]
        internal static extern bool ArtemisGetDarkMode(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetDarkMode")]
        internal static extern int ArtemisSetDarkMode(IntPtr handle, bool enable);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetContinuousExposingMode")]
        internal static extern bool ArtemisGetContinuousExposingMode(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetContinuousExposingMode")]
        internal static extern int ArtemisSetContinuousExposingMode(IntPtr handle, bool enable);

        [DllImport(DLLPath, EntryPoint = "ArtemisAutoAdjustBlackLevel")]
        internal static extern int ArtemisAutoAdjustBlackLevel(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisPrechargeMode")]
        internal static extern int ArtemisPrechargeMode(IntPtr handle, int mode);

        [DllImport(DLLPath, EntryPoint = "ArtemisEightBitMode")]
        internal static extern int ArtemisEightBitMode(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisStartOverlappedExposure")]
        internal static extern int ArtemisStartOverlappedExposure(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisOverlappedExposureValid")]
        internal static extern bool ArtemisOverlappedExposureValid(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetOverlappedExposureTime")]
        internal static extern int ArtemisSetOverlappedExposureTime(IntPtr handle, float seconds);

        [DllImport(DLLPath, EntryPoint = "ArtemisTriggeredExposure")]
        internal static extern int ArtemisTriggeredExposure(IntPtr handle, bool isOn);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetProcessing")]
        internal static extern ArtemisProcessing ArtemisGetProcessing(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetProcessing")]
        internal static extern int ArtemisSetProcessing(IntPtr handle, int options);

        #endregion

        #region Guiding

        [DllImport(DLLPath, EntryPoint = "ArtemisGuidePort")]
        internal static extern int ArtemisGuidePort(IntPtr handle, int nibble);

        [DllImport(DLLPath, EntryPoint = "ArtemisGuide")]
        internal static extern int ArtemisGuide(IntPtr handle, int axis);

        [DllImport(DLLPath, EntryPoint = "ArtemisPulseGuide")]
        internal static extern int ArtemisPulseGuide(IntPtr handle, int axis, int ms);

        [DllImport(DLLPath, EntryPoint = "ArtemisStopGuiding")]
        internal static extern int ArtemisStopGuiding(IntPtr handle);

        #endregion

        #region Lens

        [DllImport(DLLPath, EntryPoint = "ArtemisInitializeLens")]
        internal static extern int ArtemisInitializeLens(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetLensLimits")]
        internal static extern int ArtemisGetLensLimits(IntPtr handle, ref int apertureMin, ref int apertureMax, ref int focusMin, ref int focusMax);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetLensAperture")]
        internal static extern int ArtemisGetLensAperture(IntPtr handle, ref int aperture);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetLensAperture")]
        internal static extern int ArtemisSetLensAperture(IntPtr handle, int aperture);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetLensFocus")]
        internal static extern int ArtemisGetLensFocus(IntPtr handle, ref int focus);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetLensFocus")]
        internal static extern int ArtemisSetLensFocus(IntPtr handle, int focus);

        #endregion

        #region Column Repair

        [DllImport(DLLPath, EntryPoint = "ArtemisClearVRegs")]
        internal static extern int ArtemisClearVRegs(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetColumnRepairColumns")]
        internal static extern int ArtemisGetColumnRepairColumns(IntPtr handle, ref int nmrColumns, [In, Out] ushort[] columns);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetColumnRepairColumns")]
        internal static extern int ArtemisSetColumnRepairColumns(IntPtr handle, int nmrColumns, IntPtr columns);

        [DllImport(DLLPath, EntryPoint = "ArtemisClearColumnRepairColumns")]
        internal static extern int ArtemisClearColumnRepairColumns(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetColumnRepairFixColumns")]
        internal static extern int ArtemisSetColumnRepairFixColumns(IntPtr handle, bool fix);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetColumnRepairFixColumns")]
        internal static extern int ArtemisGetColumnRepairFixColumns(IntPtr handle, ref bool fix);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetColumnRepairCanFixColumns")]
        internal static extern int ArtemisGetColumnRepairCanFixColumns(IntPtr handle, ref bool canFix);

        #endregion

        #region Overlapped Exposure

        [DllImport(DLLPath, EntryPoint = "ArtemisHasOverlappedExposure")]
        internal static extern int ArtemisHasOverlappedExposure(IntPtr handle, ref bool hasOverlap, ref bool hasShort);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetOverlappedNone")]
        internal static extern int ArtemisSetOverlappedNone(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetOverlappedMS")]
        internal static extern int ArtemisSetOverlappedMS(IntPtr handle, float ms);

        [DllImport(DLLPath, EntryPoint = "ArtemisSetOverlappedLines")]
        internal static extern int ArtemisSetOverlappedLines(IntPtr handle, int lines);

        [DllImport(DLLPath, EntryPoint = "ArtemisGetOverlappedGap")]
        internal static extern int ArtemisGetOverlappedGap(IntPtr handle, ref float gap);

        #endregion

        #region Shutter

        [DllImport(DLLPath, EntryPoint = "ArtemisCanControlShutter")]
        internal static extern int ArtemisCanControlShutter(IntPtr handle, ref bool canControl);

        [DllImport(DLLPath, EntryPoint = "ArtemisOpenShutter")]
        internal static extern int ArtemisOpenShutter(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisCloseShutter")]
        internal static extern int ArtemisCloseShutter(IntPtr handle);

        #endregion

        #region Filter Wheel

        [DllImport(DLLPath, EntryPoint = "ArtemisFilterWheelInfo")]
        internal static extern int ArtemisFilterWheelInfo(IntPtr handle, ref int nFilter, ref int moving, ref int currentPosition, ref int targetPosition);

        [DllImport(DLLPath, EntryPoint = "ArtemisFilterWheelMove")]
        internal static extern int ArtemisFilterWheelMove(IntPtr handle, int targetPosition);

        #endregion

        #region EFW

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWIsPresent")]
        internal static extern bool ArtemisEFWIsPresent(int i);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWConnect")]
        internal static extern IntPtr ArtemisEFWConnect(int i);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWDisconnect")]
        internal static extern int ArtemisEFWDisconnect(IntPtr handle);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWGetDetails")]
        internal static extern int ArtemisEFWGetDetails(IntPtr handle, ref ArtemisExternalFilterWheelType type, StringBuilder serialNumber);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWNmrPosition")]
        internal static extern int ArtemisEFWNmrPosition(IntPtr handle, ref int nPosition);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWSetPosition")]
        internal static extern int ArtemisEFWSetPosition(IntPtr handle, int iPosition);

        [DllImport(DLLPath, EntryPoint = "ArtemisEFWGetPosition")]
        internal static extern int ArtemisEFWGetPosition(IntPtr handle, ref int iPosition, ref bool isMoving);

        #endregion

        #region Camera Specific Options

        [DllImport(DLLPath, EntryPoint = "ArtemisHasCameraSpecificOption")]
        internal static extern bool ArtemisHasCameraSpecificOption(IntPtr handle, ushort id);

        [DllImport(DLLPath, EntryPoint = "ArtemisCameraSpecificOptionGetData")]
        internal static extern int ArtemisCameraSpecificOptionGetData(IntPtr handle, ushort id, [In, Out] byte[] data, int dataLength, ref int actualLength);

        [DllImport(DLLPath, EntryPoint = "ArtemisCameraSpecificOptionSetData")]
        internal static extern int ArtemisCameraSpecificOptionSetData(IntPtr handle, ushort id, [In, Out] byte[] data, int dataLength);

        #endregion
    }
}

/*
 * Integer codes for the requests and notifications of one message class, with ArtemisClassID
 * naming the class and the rest naming single operations. Codes sit in blocks by hundreds or
 * thousands, so related names share a block with unused gaps between blocks, such as 207 to 209.
 * Every value here is distinct, so a code maps back to one name, and a new entry has to take an
 * unused number to keep that true.
 */
namespace Ixsalin.Core
{
    public static class ArtemisDLLMessageID
    {
        /// <summary>
        /// Kept apart from the operation codes, none of which uses 1.
        /// </summary>
        public const int ArtemisClassID = 1;
        public const int APIVersion = 101;
        /// <summary>
        /// 201 to 206 are connection calls, and 210 to 214 are change and refresh notices,
        /// including those for external filter wheels.
        /// </summary>
        public const int Connect = 201;
        public const int IsConnected = 202;
        public const int Disconnect = 203;
        public const int DisconnectAll = 204;
        public const int QuickConnect = 205;
        public const int ConnectionState = 206;
        public const int ConnectionChanged = 210;
        public const int SendCameraDetails = 211;
        public const int DevicesRefreshed = 212;
        public const int EFWDevicesRefreshed = 213;
        public const int EFWConnectionChanged = 214;
        /// <summary>
        /// 301 to 309 query a connected camera or a device by index.
        /// </summary>
        public const int CameraSerial = 301;
        public const int ColourProperties = 302;
        public const int Properties = 303;
        public const int DeviceName = 304;
        public const int DeviceSerial = 305;
        public const int DeviceIsCamera = 306;
        public const int DevicePresent = 307;
        public const int DeviceInUse = 308;
        public const int DeviceGetVIDPID = 309;
        /// <summary>
        /// Exposure start and stop come first, then image fetch at 410 to 413, then readiness,
        /// state and download notices from 417 to 425.
        /// </summary>
        public const int StartExposure = 401;
        public const int StartExposureMS = 402;
        public const int AbortExposure = 403;
        public const int StopExposure = 404;
        public const int GetImageData = 410;
        public const int ImageBuffer = 411;
        public const int GetImageArray = 412;
        public const int GetImageBufferFile = 413;
        public const int ExposureReadyCallback = 417;
        public const int ImageIsReady = 420;
        public const int ImageNotReady = 421;
        public const int CameraStateUpdated = 422;
        public const int DownloadPercentChanged = 423;
        public const int ExposureStartTimeInfoChanged = 424;
        public const int ImageData = 425;
        /// <summary>
        /// The 500s hold cooling, heater and temperature codes, with 510 and 511 as update notices.
        /// </summary>
        public const int SetCooling = 502;
        public const int CoolerWarmUp = 504;
        public const int GetWindowHeaterPower = 505;
        public const int SetWindowHeaterPower = 506;
        public const int TemperatureSensorInfoUpdated = 510;
        public const int TemperatureCoolingInfoUpdated = 511;
        /// <summary>
        /// 1201 to 1231 set readout options such as binning, subframe, preview, precharge, overlap
        /// and dark mode.
        /// </summary>
        public const int Bin = 1201;
        public const int GetBin = 1202;
        public const int GetMaxBin = 1203;
        public const int GetSubframe = 1204;
        public const int Subframe = 1205;
        public const int SubframePos = 1206;
        public const int SubframeSize = 1207;
        public const int SetSubSample = 1208;
        public const int ContinuousExposingModeSupported = 1209;
        public const int GetContinuousExposingMode = 1210;
        public const int SetContinuousExposingMode = 1211;
        public const int SetPreview = 1214;
        public const int AutoAdjustBlackLevel = 1215;
        public const int PrechargeMode = 1216;
        public const int EightBitMode = 1217;
        public const int StartOverlappedExposure = 1218;
        public const int OverlappedExposureValid = 1219;
        public const int SetOverlappedExposureTime = 1220;
        public const int TriggeredExposure = 1221;
        public const int GetProcessing = 1222;
        public const int SetProcessing = 1223;
        public const int SetDarkMode = 1230;
        public const int DarkModeChanged = 1231;
        /// <summary>
        /// 1301 to 1504 are single low-level codes, including Peek and Poke.
        /// </summary>
        public const int ClearVRegs = 1301;
        public const int SetIsLocalConnection = 1401;
        public const int HighPriority = 1501;
        public const int Peek = 1502;
        public const int Poke = 1503;
        public const int GetDescription = 1504;
        /// <summary>
        /// The 2000s cover firmware upload and shutter control, with each capability query placed
        /// before its actions.
        /// </summary>
        public const int CanUploadFirmware = 2030;
        public const int UploadFirmware = 2031;
        public const int CanControlShutter = 2040;
        public const int OpenShutter = 2041;
        public const int CloseShutter = 2042;
        public const int CanSetShutterSpeed = 2043;
        public const int GetShutterSpeed = 2044;
        public const int SetShutterSpeed = 2045;
        /// <summary>
        /// The EEPROM and camera-specific option blocks open with a capability query, but in the
        /// gain block GetGain comes before HasGain.
        /// </summary>
        public const int CanInteractWithEEPROM = 4100;
        public const int WriteToEEPROM = 4101;
        public const int ReadFromEEPROM = 4102;
        public const int HasCameraSpecificOption = 4300;
        public const int CameraSpecificOptionGetData = 4301;
        public const int CameraSpecificOptionSetData = 4302;
        public const int GetGain = 4400;
        public const int HasGain = 4401;
        public const int SetGain = 4402;
    }
}

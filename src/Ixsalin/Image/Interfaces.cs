/*
 * Declares the shared vocabulary of the imaging layer: enums for camera, guiding, focusing,
 * fast-mode streaming and filter wheels, plus contracts for guiders, focusers, stackers, advanced
 * settings and AVI writing. Each guider, focuser and stacker interface inherits its settings
 * interface, so one object exposes both its controls and its settings. Several enums express
 * related ideas with different numbers, so casting between them maps by value, not by name.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Serialization;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;
using Ixsalin.Core.Control;
using SkiaSharp;

namespace Ixsalin.Image
{
    /// <summary>
    /// Members after Start take the implicit values 1 to 10 in source order, so inserting a member
    /// renumbers every later state, including Error at 10.
    /// </summary>
    public enum IxsalinGuiderCalibrationState
    {
        Start = 0,
        WaitingForStartImage,
        PulseNorth,
        PulseSouth,
        PulseEast,
        PulseWest,
        WaitForPulse,
        TakeImage,
        WaitForImage,
        Finished,
        Error
    }

    public enum BinningRange
    {
        Linear = 0,

        Power2 = 1
    }

    public enum AutoFocusType
    {
        None = 0,
        Auto,
        Manual
    }

    public enum FileNumberAppendType
    {
        Left = 0,
        LeftPadded = 1,
        None = 2,
        Right = 3,
        RightPadded = 4
    }

    public enum CrosshairMode
    {
        None = 0,
        Screen = 1,
        Image = 2
    }

    /// <summary>
    /// Up/Down pairs do not follow a fixed order: LoopDown is 2 and LoopUp is 3, but AutoSaveUp is
    /// 4 and AutoSaveDown is 5. Parity therefore cannot tell Up from Down, so match members by
    /// name.
    /// </summary>
    public enum ButtonType
    {
        ExposureStart = 0,
        ExposureStop = 1,
        LoopDown = 2,
        LoopUp = 3,
        AutoSaveUp = 4,
        AutoSaveDown = 5,
        SaveUp = 6,
        SaveDown = 7,
        UpArrowDown = 8,
        UpArrowUp = 9,
        DownArrowDown = 10,
        DownArrowUp = 11,
        BinUp = 12,
        BinDown = 13,
        AddUp = 14,
        AddDown = 15,
        CrossDown = 16,
        CrossUp = 17,
        PlainUp = 18,
        PlainDown = 19,
        LeftArrowUp = 20,
        LeftArrowDown = 21,
        RightArrowUp = 22,
        RightArrowDown = 23
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum HistogramAxisType
    {
        Normal = 0,
        Log = 1
    }

    /// <summary>
    /// Frame size and rate enter only through Open. WriteFrame passes bytes alone, and SaveAVI
    /// passes a file name and rate but no dimensions.
    /// </summary>
    public interface IAVICreator
    {
        ISmartHandler<bool> IsAvailable { get; }

        void Open(string fileName, int width, int height, uint fps);

        void SaveAVI(string fileName, uint fps);

        void WriteFrame(byte[] img);

        void Close();
    }
    
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AutoRangeCalculatorType
    {
        FullRange = 0,
        FullRangeMinus,
        Low,
        Medium,
        High,
        MeanSD,
        MaxPeak
    }

    /// <summary>
    /// Every member is a settable handler except ResetAllSettings, which is an action. AddQToFWHM
    /// and AutoResetStack also appear with the same types in IAstroImageStackerSettingsDetails, so
    /// a class implementing both interfaces can satisfy each pair with one public property.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IAdvancedSettings
    {
        ISetableSmartHandler<HistogramAxisType> XAxisType { get; }

        ISetableSmartHandler<HistogramAxisType> YAxisType { get; }

        ISetableSmartHandler<ImageQualityType> ImageQuality { get; }

        ISetableSmartHandler<bool> ShowImageQuality { get; }

        ISetableSmartHandler<bool> XFlip { get; }

        ISetableSmartHandler<bool> YFlip { get; }

        ISetableSmartHandler<bool> AddQToFWHM { get; }

        ISetableSmartHandler<bool> ShowToolTips { get; }

        ISetableSmartHandler<bool> CalcImageMovement { get; }

        ISetableSmartHandler<bool> AutoResetStack { get; }

        ISetableSmartHandler<bool> UseOrigCB { get; }

        ISetableSmartHandler<ZoomSpeed> ZoomSpeed { get; }

        ISetableSmartHandler<CrosshairMode> ShowCrossHairs { get; }

        ISetableSmartHandler<bool> FineHistControl { get; }

        ISetableSmartHandler<bool> LongExposure { get; }

        ISetableSmartHandler<bool> ShowWinTaskbar { get; }

        ISetableSmartHandler<bool> ShowFITSSettings { get; }

        ISetableSmartHandler<bool> ShowUpdating { get; }

        ISetableSmartHandler<bool> UseFastDisplay { get; }

        ISetableSmartHandler<BinningMode> ColourBinMode { get; }

        ISetableSmartHandler<bool> ShowColourType { get; }

        ISmartAction ResetAllSettings { get; }
    }
    
    public interface IAmpControl
    {
        ISmartToggle OnOffAmp { get; }
    }

    /// <summary>
    /// X is 1, Y is 2 and XY is 3, which numerically equals X | Y, although the enum is not marked
    /// with a Flags attribute.
    /// </summary>
    public enum AutoGuiderMeridianFlipType
    { 
        None,
        X,
        Y,
        XY
    }

    /// <summary>
    /// Inheriting IAutoGuiderSettings puts the exposure, binning, pulse, flip and dither settings
    /// on the same object as the start/stop toggles, the calibration progress and the two guide
    /// data sets.
    /// </summary>
    public interface IAutoGuider : IAutoGuiderSettings
    {
        ISmartToggle TakeFullImageStartStop { get; }

        ISmartToggle CalibrateStartStop { get; }

        ISmartToggle AutoGuideStartStop { get; }

        IProgress CalibrationProgress { get; }

        IAutoGuiderPulser Pulser { get; }

        IAutoGuiderCalibrationInfo CalibrationInfo { get; }

        IDataSet AutoGuideDataNS { get; }

        IDataSet AutoGuideDataWE { get; }
    }

    /// <summary>
    /// ExposureTime and Binning have the same names and types as in IAutoFocusSettings. A class
    /// implementing both interfaces therefore shares them unless it implements one explicitly.
    /// </summary>
    public interface IAutoGuiderSettings
    {
        ISmartRangeTimeSpan ExposureTime { get; }

        ISmartRangeInt Binning { get; }

        ISmartRangeInt CalibrationPulseMS { get; }

        ISmartRangeInt ManualPulseMS { get; }

        ISmartRangeInt MinPixelMove { get; }

        ISmartRangeInt CorrectPercent { get; }

        ISetableSmartHandler<AutoGuiderMeridianFlipType> MeridianFlipType { get; }

        ISetableSmartHandler<bool> MeridianFlip { get; }

        ISetableSmartHandler<bool> Dither { get; }

        ISmartRangeDouble DitherRange { get; }
    }

    public interface IAutoGuiderPulseToggle : ISmartToggle, ISimpleUpdatable
    {
        void Pulse(int ms);
    }

    /// <summary>
    /// Each direction has its own pulse toggle. The combined Pulse takes a GuideDirection with
    /// values 0 to 3, not the bit values of GuidePortDirection.
    /// </summary>
    public interface IAutoGuiderPulser
    {
        IAutoGuiderPulseToggle North { get; }

        IAutoGuiderPulseToggle South { get; }

        IAutoGuiderPulseToggle West { get; }

        IAutoGuiderPulseToggle East { get; }

        ISmartHandler<bool> IsPulsing { get; }

        void Pulse(GuideDirection direction, int ms);
    }

    /// <summary>
    /// The four doubles give an X and a Y component for each of the north-south and west-east axes.
    /// Each axis also has one TimeSpan backlash value.
    /// </summary>
    public interface IAutoGuiderCalibrationInfo
    {
        ISetableSmartHandler<bool> HasCalibrated { get; }

        ISetableSmartHandler<double> NSPulseSecondX { get; }

        ISetableSmartHandler<double> NSPulseSecondY { get; }

        ISetableSmartHandler<double> WEPulseSecondX { get; }

        ISetableSmartHandler<double> WEPulseSecondY { get; }

        ISetableSmartHandler<TimeSpan> NSPulseBacklash { get; }

        ISetableSmartHandler<TimeSpan> WEPulseBacklash { get; }
    }
    
    public enum AutoGuiderStateMachineState
    { 
        Start = 0,
        TakeImage,
        WaitingForImage,
        PulseNS,
        PulseWE,
        WaitForPulse
    }

    public interface IAutoFocuser : IAutoFocusSettings
    {
        ISmartToggle TakeFullImageStartStop { get; }

        ISmartToggle AutoFocusStartStop { get; }

        IProgress AutoFocusProgress { get; }

        IArray<IFocusVCurveInfo> FocusVCurvePoints { get; }

        IFocusVCurveParams VCurveResult { get; }
    }

    /// <summary>
    /// CentralPosition, HFR and ManualFocusFWHM are plain handlers; every other member is a range
    /// or a settable handler.
    /// </summary>
    public interface IAutoFocusSettings
    {
        ISmartRangeTimeSpan ExposureTime { get; }

        ISmartRangeInt Binning { get; }

        ISmartHandler<int> CentralPosition { get; }

        ISmartRangeInt Range { get; }

        ISmartRangeInt NmrPosition { get; }

        ISmartHandler<double> HFR { get; }

        ISetableSmartHandler<AutoFocusType> AutoFocusType { get; }

        ISmartHandler<double> ManualFocusFWHM { get; }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum AutoColourBalanceCalculatorType
    {
        None,
        AutoAdjust,
        Manual
    }

    public interface IAutoColourBalanceCalculator : IColourBalanceDetails
    {
        void SetFrom(IColourImage image);
    }

    /// <summary>
    /// Updated uses EventHandler, whose signature carries none of the levels, so a listener reads
    /// BlackLevel, WhiteLevel and GrayLevel itself.
    /// </summary>
    public interface IAutoRangeCalculator
    {
        double BlackLevel { get; }

        double WhiteLevel { get; }

        double GrayLevel { get; }

        event EventHandler Updated;
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum BinningMode
    {
        Normal = 0,
        Colour = 1
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraColourMode
    {
        CameraDefault = 0,
        Mono = 1,
        Colour = 2
    }

    /// <summary>
    /// Mono and Colour share the values 1 and 2 with CameraColourMode, so a cast keeps their names.
    /// Value 0, however, is Unknown here and CameraDefault there.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraColourType
    {
        Unknown = 0,
        Mono = 1,
        Colour = 2
    }

    /// <summary>
    /// SingleImage and LiveStream are 2 and 3 here but 0 and 1 in CameraExposureMode, so a direct
    /// cast changes the name: CameraExposureMode.LiveStream, 1, becomes NotRunning.
    /// </summary>
    public enum CameraControlStatus
    {
        NotConnected = 0,
        NotRunning = 1,
        SingleImage = 2,
        LiveStream = 3
    }

    public enum CameraExposureMode
    {
        SingleImage = 0,
        LiveStream = 1
    }

    /// <summary>
    /// Takes one camera and returns a bool, so any method or lambda with that shape can be used to
    /// narrow a set of cameras.
    /// </summary>
    public delegate bool CameraFilter(ICamera2 camera);

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsBitSendMode
    {
        Bit16Mode = 0,
        Bit12Mode = 1
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsE2VADCSelect
    {
        ADC1 = 0,
        ADC2 = 1
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsExposureSpeed
    {
        PowerSave = 0,
        Normal = 1,
        Fast = 2
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsGOPresetMode
    {
        Custom = 0,
        Low = 1,
        Med = 2,
        High = 3
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraSpecificOptionsSonyIMXA3V3SupplyMode
    {
        AlwaysLow = 0,
        AlwaysHigh = 1,
        LowDuringExposure = 2,
        HighDuringRead = 3
    }

    public enum CameraSpeed
    {
        Normal = 0,
        Fast = 1
    }

    /// <summary>
    /// NotConnected (0) and Connecting (1) line up with DeviceConnectionStatus, but value 2 is
    /// ConnectFailed here and Connected there, so casts between the two enums change meaning from 2
    /// upward.
    /// </summary>
    public enum CameraStatus
    {
        NotConnected = 0,
        Connecting = 1,
        ConnectFailed = 2,
        Standby = 3,
        TakingImage = 4,
        DownloadingImage = 5,
        WaitingToStartExposure = 6,
        Failed = 7
    }

    /// <summary>
    /// The zero member is Real, so an uninitialised CameraType field reads as Real, not None.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum CameraType
    {
        Real = 0,
        Demo = 1,
        None = 2
    }

    public enum DebayerMode
    {
        Normal = 0,
        Reduce = 1
    }

    public enum DeviceConnectionStatus
    {
        NotConnected = 0,
        Connecting = 1,
        Connected = 2,
        FailedToConnect = 3
    }

    public enum FITSHeaderAddStatus
    {
        Added = 0,
        Error = 1,
        End = 2
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum FWHMFullScreenMode
    {
        Off = 0,
        Hybrid = 1,
        GraphOnly = 2,
        NumberOnly = 3
    }

    public enum FastModeDrawingMode
    {
        None = 0,
        DrawFirst = 1,
        DrawAll = 2,
        DrawEvery = 3
    }

    /// <summary>
    /// The values are indexes, not sizes: TwoGB is 1 and FourGB is 2.
    /// </summary>
    public enum FastModeSizeLimit
    {
        OneGB = 0,
        TwoGB = 1,
        FourGB = 2
    }

    public enum FastModeStreamWriterFileType
    {
        FIT = 0,
        SER = 1
    }

    public enum FastModeStreamWriterMode
    {
        WriteDirectly = 0,
        WriteToBIN = 1,
        WriteToRAM = 2
    }

    public enum FastModeStreamWriterState
    {
        Idle = 0,
        Processing = 1,
        Imaging = 2
    }

    public enum FastModeTempFileWriterState
    {
        Idle = 0,
        Streaming = 1,
        Decoding = 2
    }

    public enum FilterWheelSource
    {
        None = 0,
        Internal = 1,
        External = 2
    }

    public enum FilterWheelState
    {
        Idle = 0,
        Moving = 1
    }

    /// <summary>
    /// None (0) and Internal (1) match FilterWheelSource, but value 2 is EFW1 here and External
    /// there.
    /// </summary>
    public enum FilterWheelType
    {
        None = 0,
        Internal = 1,
        EFW1 = 2,
        EFW2 = 3,
        EFW3 = 4
    }

    public enum FocuserType
    {
        None = 0,
        Other = 1
    }

    public enum GuideDirection
    {
        North = 0,
        South = 1,
        East = 2,
        West = 3
    }

    /// <summary>
    /// Each value is a single bit, so directions can be combined with bitwise OR, and North | East
    /// gives 5. Without a Flags attribute, ToString prints such a combination as 5. Casting from
    /// GuideDirection does not keep the direction: GuideDirection.South, 1, becomes North.
    /// </summary>
    public enum GuidePortDirection
    {
        North = 1,
        South = 2,
        East = 4,
        West = 8
    }

    public enum GuiderControlSource
    {
        None = 0,
        Camera = 1,
        Telescope = 2
    }
}

namespace Ixsalin.Image
{
    public interface IAstroImage
    {
        IImage Image { get; }

        IArray<IImageStar> Stars { get; }
    }

    /// <summary>
    /// The stacker carries its own settings through IAstroImageStackerSettingsDetails.
    /// StackedImage, IsProcessing and CanAddImage are plain handlers, next to actions for removing
    /// an image and resetting the stack.
    /// </summary>
    public interface IAstroImageStacker : IAstroImageStackerSettingsDetails
    {
        ISmartAction RemoveImage { get; }

        ISmartAction ResetStacking { get; }

        ISmartHandler<IImage> StackedImage { get; }

        IImageStackingStats Stats { get; }

        IFWHMMonitor FWHMMonitor { get; }

        ISmartHandler<bool> IsProcessing { get; }

        ISmartHandler<bool> CanAddImage { get; }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IAstroImageStackerSettingsDetails
    {
        ISetableSmartHandler<bool> StackImage { get; }

        ISetableSmartHandler<bool> InfiniteStacking { get; }

        ISmartRangeInt StackLimit { get; }

        ISetableSmartHandler<bool> AddQToFWHM { get; }

        ISetableSmartHandler<bool> RejectFWHM { get; }
        
        ISmartRangeDouble FWHMRejectionLevel { get; }

        ISetableSmartHandler<bool> AutoResetStack { get; }

        ISetableSmartHandler<bool> UseImageAligner { get; }

        ISetableSmartHandler<DebayerMode> DebayerMode { get; }

        ISetableSmartHandler<PixelCombineType> PixelCombineType { get; }

        ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; }
    }
}

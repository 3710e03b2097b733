/*
 * Collects, behind one interface, the camera-specific settings a camera can expose. Most members
 * are typed option objects: boolean, ushort, ushort range, version, gain/offset preset, or
 * enum-valued. Gain and Offset are instead plain read-only handlers. Members fall into families:
 * two version readouts, three gain/offset presets with a mode and custom ranges, general readout,
 * power and heater switches, four debug IO lines, sensor supply and exposure-delay settings, ADC
 * selection with eight DAC ranges and an override block, and DORVILIA fan, gain, shutter,
 * anti-bloom, flush, readout and pixel-mask settings.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptions
    {
        /// <summary>
        /// Both version members share one type, ICameraSpecificOptionVersion.
        /// </summary>
        ICameraSpecificOptionVersion FX3Version { get; }
        ICameraSpecificOptionVersion FPGAVersion { get; }

        ICameraSpecificOptionGainOffsetPreset GOPresetLow { get; }
        ICameraSpecificOptionGainOffsetPreset GOPresetMed { get; }
        ICameraSpecificOptionGainOffsetPreset GOPresetHigh { get; }
        ICameraSpecificOption<CameraSpecificOptionsGOPresetMode> GOPresetMode { get; }
        ICameraSpecificOptionUShortRange CustomGain { get; }
        ICameraSpecificOptionUShortRange CustomOffset { get; }
        ICameraSpecificOptionBool Alternative { get; }
        ICameraSpecificOptionBool EvenIllumination { get; }
        ICameraSpecificOptionBool PadData { get; }
        ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> ExposureSpeed { get; }
        ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode { get; }
        ICameraSpecificOptionBool PowerSaveDuringLongExposure { get; }
        ICameraSpecificOptionUShort SensorTemp { get; }
        ICameraSpecificOptionBool WindowHeater { get; }
        /// <summary>
        /// Unlike the option members, these are plain ISmartHandlers of nullable ushort, so any
        /// reader has to handle a null value.
        /// </summary>
        ISmartHandler<ushort?> Gain { get; }
        ISmartHandler<ushort?> Offset { get; }

        /// <summary>
        /// The four debug lines share one type and are told apart only by their 0 to 3 suffix.
        /// </summary>
        ICameraSpecificOptionsDebugIOLine DebugIOLine0 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine1 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine2 { get; }
        ICameraSpecificOptionsDebugIOLine DebugIOLine3 { get; }

        ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode { get; }
        ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay { get; }
        ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay { get; }
        ICameraSpecificOptionBool SonyIMXSensorIsPowered { get; }

        ICameraSpecificOption<CameraSpecificOptionsE2VADCSelect> E2VADCSelect { get; }
        ICameraSpecificOptionUShortRange E2VGainABC { get; }
        /// <summary>
        /// E2VDAC0 through E2VDAC7 are eight separate members of the same range type, not an
        /// indexed collection.
        /// </summary>
        ICameraSpecificOptionUShortRange E2VDAC0 { get; }
        ICameraSpecificOptionUShortRange E2VDAC1 { get; }
        ICameraSpecificOptionUShortRange E2VDAC2 { get; }
        ICameraSpecificOptionUShortRange E2VDAC3 { get; }
        ICameraSpecificOptionUShortRange E2VDAC4 { get; }
        ICameraSpecificOptionUShortRange E2VDAC5 { get; }
        ICameraSpecificOptionUShortRange E2VDAC6 { get; }
        ICameraSpecificOptionUShortRange E2VDAC7 { get; }
        /// <summary>
        /// E2VOverride is a boolean grouped with the three override ranges that follow it.
        /// </summary>
        ICameraSpecificOptionBool E2VOverride { get; }
        ICameraSpecificOptionUShortRange E2VOverrideWavePeriod { get; }
        ICameraSpecificOptionUShortRange E2VOverrideVoltageReg { get; }
        ICameraSpecificOptionUShortRange E2VOverrideWaveEn { get; }

        ICameraSpecificOptionBool QSILEDIndicator { get; }
        ICameraSpecificOptionBool DORVILIASound { get; }
        ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode { get; }
        ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode { get; }
        ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority { get; }
        ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom { get; }
        ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush { get; }
        ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed { get; }
        /// <summary>
        /// The pixel-masking boolean is a separate member from the DORVILIAPixelMasks enum option
        /// below it.
        /// </summary>
        ICameraSpecificOptionBool DORVILIAEnablePixelMasking { get; }
        ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks { get; }
    }
}

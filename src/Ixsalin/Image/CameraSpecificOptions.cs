/*
 * Builds the option set for one camera: each option object is tied to a numeric option id and the
 * shared IArtemisDLL, and an effective gain and offset are derived from those options. The
 * constructor creates every option, subscribes to the preset, custom and mode values, and seeds
 * the derived Gain and Offset. After that, a change to any watched value reruns the selection in
 * the extension methods, which pick the Low, Med or High preset or the custom values according to
 * the current mode. Options are built without a handle, and SetHandle later passes one handle to
 * each device-backed option. The properties hand out each option through its interface.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Turns the current preset mode into a single effective gain or offset. Both methods
    /// dereference GOPresetMode.Value.Value before switching, and CameraSpecificOptions calls them
    /// to fill its derived Gain and Offset handlers.
    /// </summary>
    public static class ICameraSpecificOptionsExtender
    {
        /// <summary>
        /// The mode picks the source. For example, mode Med returns GOPresetMed's gain and mode
        /// Custom returns CustomGain's value. The mode is produced by casting a raw ushort to the
        /// enum, so it can hold a number that matches none of the four cases; such a value falls
        /// through to null.
        /// </summary>
        public static ushort? Gain(this ICameraSpecificOptions options)
        {
            switch (options.GOPresetMode.Value.Value)
            {
                case CameraSpecificOptionsGOPresetMode.Low:
                    return options.GOPresetLow.GetNullableGain();
                case CameraSpecificOptionsGOPresetMode.Med:
                    return options.GOPresetMed.GetNullableGain();
                case CameraSpecificOptionsGOPresetMode.High:
                    return options.GOPresetHigh.GetNullableGain();
                case CameraSpecificOptionsGOPresetMode.Custom:
                    return options.CustomGain.GetNullableValue();
            }

            // Reached only when the mode value matches none of the four named cases.
            return null;
        }
        /// <summary>
        /// Mirrors Gain() case for case, reading each preset's offset or CustomOffset, and returns
        /// null for any other mode value. If the cases in one method change, the other must change
        /// the same way, or gain and offset would come from different sources.
        /// </summary>
        public static ushort? Offset(this ICameraSpecificOptions options)
        {
            switch (options.GOPresetMode.Value.Value)
            {
                case CameraSpecificOptionsGOPresetMode.Low:
                    return options.GOPresetLow.GetNullableOffset();
                case CameraSpecificOptionsGOPresetMode.Med:
                    return options.GOPresetMed.GetNullableOffset();
                case CameraSpecificOptionsGOPresetMode.High:
                    return options.GOPresetHigh.GetNullableOffset();
                case CameraSpecificOptionsGOPresetMode.Custom:
                    return options.CustomOffset.GetNullableValue();
            }

            // Reached only when the mode value matches none of the four named cases.
            return null;
        }


    }

    /// <summary>
    /// Implements ICameraSpecificOptions on top of BaseListener, whose AddListen supplies the
    /// change subscriptions set up in the constructor.
    /// </summary>
    public class CameraSpecificOptions : BaseListener, ICameraSpecificOptions
    {
        #region Ids
        /// <summary>
        /// These ids are passed to the option constructors to name which option each object reads
        /// and writes. The blocks are not contiguous; for example, 0x0011 is followed by 0x0032.
        /// </summary>
        public const ushort ID_GOPresetMode = 0x0001;
        public const ushort ID_GOPresetLow = 0x0002;
        public const ushort ID_GOPresetMed = 0x0003;
        public const ushort ID_GOPresetHigh = 0x0004;
        public const ushort ID_GOCustomGain = 0x0005;
        public const ushort ID_GOCustomOffset = 0x0006;
        public const ushort ID_GOPresetClear = 0x0007;



        public const ushort ID_DigitalGain = 0x0008;
        public const ushort ID_OBCorrection = 0x0009;
        public const ushort ID_PowerSaveModeIdle = 0x000a;
        public const ushort ID_PowerSaveModeExposure = 0x000b;
        public const ushort ID_EvenIllumination = 0x000c;
        public const ushort ID_PadData = 0x000d;
        public const ushort ID_ExposureSpeed = 0x000e;
        public const ushort ID_BitSendMode = 0x000f;
        public const ushort ID_PowerSaveDuringLongExposure = 0x0010;
        public const ushort ID_WindowHeater = 0x0011;


        public const ushort ID_SensorTemp = 0x0032;

        public const ushort ID_SonyIMXA3V3SupplyMode = 0x003D;
        public const ushort ID_SonyIMXA3V3StartExposureDelay = 0x003E;
        public const ushort ID_SonyIMXA3V3EndExposureDelay = 0x003F;
        public const ushort ID_SonyIMXSensorIsPowered = 0x0046;

        public const ushort ID_E2VOverride = 0x0050;
        public const ushort ID_E2VWavePeriod = 0x0051;
        public const ushort ID_E2VVoltageReg = 0x0052;
        public const ushort ID_E2VOverrideWaveEn = 0x0053;
        public const ushort ID_E2VDAC0 = 0x0054;
        public const ushort ID_E2VDAC1 = 0x0055;
        public const ushort ID_E2VDAC2 = 0x0056;
        public const ushort ID_E2VDAC3 = 0x0057;
        public const ushort ID_E2VDAC4 = 0x0058;
        public const ushort ID_E2VDAC5 = 0x0059;
        public const ushort ID_E2VDAC6 = 0x005A;
        public const ushort ID_E2VDAC7 = 0x005B;
        public const ushort ID_E2VADCSelect = 0x005C;
        public const ushort ID_E2VGainABC = 0x005D;

        public const ushort ID_DebugIOLine0 = 0x0064;
        public const ushort ID_DebugIOLine1 = 0x0065;
        public const ushort ID_DebugIOLine2 = 0x0066;
        public const ushort ID_DebugIOLine3 = 0x0067;

        public const ushort ID_FX3Version = 0x00c8;
        public const ushort ID_FPGAVersion = 0x00c9;

        #endregion

        /// <summary>
        /// Both version options are built from their ids and bound in SetHandle like the rest, but
        /// they take no part in the gain and offset logic.
        /// </summary>
        private CameraSpecificOptionVersion fx3Version;
        private CameraSpecificOptionVersion fpgaVersion;

        /// <summary>
        /// The three presets each expose a Gain and an Offset value. The constructor listens to all
        /// six values, so editing any preset reruns the selection.
        /// </summary>
        private CameraSpecificOptionGainOffsetPreset goPresetLow;
        private CameraSpecificOptionGainOffsetPreset goPresetMed;
        private CameraSpecificOptionGainOffsetPreset goPresetHigh;
        /// <summary>
        /// Its value is the switch key for Gain() and Offset(). The constructor builds it with a
        /// lambda that casts the raw ushort straight to the enum.
        /// </summary>
        private CameraSpecificOption<CameraSpecificOptionsGOPresetMode> goPresetMode;

        /// <summary>
        /// These are used as the effective gain and offset only when the mode is Custom. Their
        /// values are listened to in every mode, though.
        /// </summary>
        private CameraSpecificOptionUShortRange customGain;
        private CameraSpecificOptionUShortRange customOffset;

        /// <summary>
        /// Exposed as Alternative and constructed with ID_OBCorrection.
        /// </summary>
        private CameraSpecificOptionBool alternative;

        /// <summary>
        /// These handlers are derived, not device-backed. They hold the result of the preset
        /// selection, are left out of SetHandle, and are written in this class only by
        /// AssertGainAndOffset.
        /// </summary>
        private SmartHandler<UInt16?> gain = new SmartHandler<UInt16?>();
        private SmartHandler<UInt16?> offset = new SmartHandler<ushort?>();


        private CameraSpecificOptionBool evenIllumination;
        private CameraSpecificOptionBool padData;
        private CameraSpecificOption<CameraSpecificOptionsExposureSpeed> exposureSpeed;

        private CameraSpecificOption<CameraSpecificOptionsBitSendMode> bitSendMode;

        private CameraSpecificOptionBool powerSaveDuringLongExposure;

        /// <summary>
        /// Of all the options, this is the only one this class re-reads on request, through
        /// RefreshSensorTemp.
        /// </summary>
        private CameraSpecificOptionUShort sensorTemp;

        private CameraSpecificOptionBool windowHeater;

        private CameraSpecificOptionsDebugIOLine debugIOLine0;
        private CameraSpecificOptionsDebugIOLine debugIOLine1;
        private CameraSpecificOptionsDebugIOLine debugIOLine2;
        private CameraSpecificOptionsDebugIOLine debugIOLine3;

        private CameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> sonyIMXA3V3SupplyMode;
        private CameraSpecificOptionUShortRange sonyIMXA3V3StartExposureDelay;
        private CameraSpecificOptionUShortRange sonyIMXA3V3EndExposureDelay;
        private CameraSpecificOptionBool sonyIMXSensorIsPowered;

        private CameraSpecificOption<CameraSpecificOptionsE2VADCSelect> e2vADCSelect;
        private CameraSpecificOptionUShortRange e2vGainABC;
        private CameraSpecificOptionUShortRange e2vDAC0;
        private CameraSpecificOptionUShortRange e2vDAC1;
        private CameraSpecificOptionUShortRange e2vDAC2;
        private CameraSpecificOptionUShortRange e2vDAC3;
        private CameraSpecificOptionUShortRange e2vDAC4;
        private CameraSpecificOptionUShortRange e2vDAC5;
        private CameraSpecificOptionUShortRange e2vDAC6;
        private CameraSpecificOptionUShortRange e2vDAC7;
        private CameraSpecificOptionBool e2vOverride;
        private CameraSpecificOptionUShortRange e2vOverrideWavePeriod;
        private CameraSpecificOptionUShortRange e2vOverrideVoltageReg;
        private CameraSpecificOptionUShortRange e2vOverrideWaveEn;

        /// <summary>
        /// Every option receives its own id and the same artemisDLL instance, and none is given a
        /// handle here. The gain and offset handlers already exist from their field initializers,
        /// so the listeners and the seeding call at the end can write to them.
        /// </summary>
        public CameraSpecificOptions(IArtemisDLL artemisDLL)
        {
            fx3Version = new CameraSpecificOptionVersion(ID_FX3Version, artemisDLL);
            fpgaVersion = new CameraSpecificOptionVersion(ID_FPGAVersion, artemisDLL);
            goPresetLow = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetLow, artemisDLL);
            goPresetMed = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetMed, artemisDLL);
            goPresetHigh = new CameraSpecificOptionGainOffsetPreset(ID_GOPresetHigh, artemisDLL);
            // The cast has no range check, so a number the enum does not name is kept as is.
            // Gain() and Offset() then return null for it.
            goPresetMode = new CameraSpecificOption<CameraSpecificOptionsGOPresetMode>(ID_GOPresetMode, artemisDLL, u => (CameraSpecificOptionsGOPresetMode)u);
            customGain = new CameraSpecificOptionUShortRange(ID_GOCustomGain, artemisDLL);
            customOffset = new CameraSpecificOptionUShortRange(ID_GOCustomOffset, artemisDLL);

            // The option behind the Alternative property uses ID_OBCorrection.
            alternative = new CameraSpecificOptionBool(ID_OBCorrection, artemisDLL);

            evenIllumination = new CameraSpecificOptionBool(ID_EvenIllumination, artemisDLL);
            padData = new CameraSpecificOptionBool(ID_PadData, artemisDLL);
            // This uses the same plain ushort-to-enum cast as the preset mode, so a number the
            // enum does not name passes through unchanged.
            exposureSpeed = new CameraSpecificOption<CameraSpecificOptionsExposureSpeed>(ID_ExposureSpeed, artemisDLL, u => (CameraSpecificOptionsExposureSpeed)u);
            bitSendMode = new CameraSpecificOption<CameraSpecificOptionsBitSendMode>(ID_BitSendMode, artemisDLL, u => (CameraSpecificOptionsBitSendMode)u);
            powerSaveDuringLongExposure = new CameraSpecificOptionBool(ID_PowerSaveDuringLongExposure, artemisDLL);

            sensorTemp = new CameraSpecificOptionUShort(ID_SensorTemp, artemisDLL);
            windowHeater = new CameraSpecificOptionBool(ID_WindowHeater, artemisDLL);

            // The four debug lines map in order to ids 0x0064 through 0x0067.
            debugIOLine0 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine0, artemisDLL);
            debugIOLine1 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine1, artemisDLL);
            debugIOLine2 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine2, artemisDLL);
            debugIOLine3 = new CameraSpecificOptionsDebugIOLine(ID_DebugIOLine3, artemisDLL);

            // The supply mode uses the same unchecked cast to its enum, while the two delay
            // options are ushort ranges.
            sonyIMXA3V3SupplyMode = new CameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode>(ID_SonyIMXA3V3SupplyMode, artemisDLL, m => (CameraSpecificOptionsSonyIMXA3V3SupplyMode)m);
            sonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRange(ID_SonyIMXA3V3StartExposureDelay, artemisDLL);
            sonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRange(ID_SonyIMXA3V3EndExposureDelay, artemisDLL);
            sonyIMXSensorIsPowered = new CameraSpecificOptionBool(ID_SonyIMXSensorIsPowered, artemisDLL);

            // The ADC select uses the same unchecked ushort-to-enum cast.
            e2vADCSelect = new CameraSpecificOption<CameraSpecificOptionsE2VADCSelect>(ID_E2VADCSelect, artemisDLL, m => (CameraSpecificOptionsE2VADCSelect)m);
            e2vGainABC = new CameraSpecificOptionUShortRange(ID_E2VGainABC, artemisDLL);
            e2vDAC0 = new CameraSpecificOptionUShortRange(ID_E2VDAC0, artemisDLL);
            e2vDAC1 = new CameraSpecificOptionUShortRange(ID_E2VDAC1, artemisDLL);
            e2vDAC2 = new CameraSpecificOptionUShortRange(ID_E2VDAC2, artemisDLL);
            e2vDAC3 = new CameraSpecificOptionUShortRange(ID_E2VDAC3, artemisDLL);
            e2vDAC4 = new CameraSpecificOptionUShortRange(ID_E2VDAC4, artemisDLL);
            e2vDAC5 = new CameraSpecificOptionUShortRange(ID_E2VDAC5, artemisDLL);
            e2vDAC6 = new CameraSpecificOptionUShortRange(ID_E2VDAC6, artemisDLL);
            e2vDAC7 = new CameraSpecificOptionUShortRange(ID_E2VDAC7, artemisDLL);
            e2vOverride = new CameraSpecificOptionBool(ID_E2VOverride, artemisDLL);
            // The wave period and voltage-register options use ID_E2VWavePeriod and
            // ID_E2VVoltageReg. Those ids lack the Override prefix that the field names carry, so
            // match fields to ids by this code, not by name.
            e2vOverrideWavePeriod = new CameraSpecificOptionUShortRange(ID_E2VWavePeriod, artemisDLL);
            e2vOverrideVoltageReg = new CameraSpecificOptionUShortRange(ID_E2VVoltageReg, artemisDLL);
            e2vOverrideWaveEn = new CameraSpecificOptionUShortRange(ID_E2VOverrideWaveEn, artemisDLL);

            // The DORVILIA options are created as empty placeholders and never bound to a handle, so
            // this class exposes them only to satisfy the interface.
            QSILEDIndicator = new CameraSpecificOptionBoolEmpty();
            DORVILIASound = new CameraSpecificOptionBoolEmpty();
            DORVILIAFanMode = new CameraSpecificOptionEmpty<DORVILIA_FanMode>();
            DORVILIAGainMode = new CameraSpecificOptionEmpty<DORVILIA_GainMode>();
            DORVILIAShutterPriority = new CameraSpecificOptionEmpty<DORVILIA_ShutterPriority>();
            DORVILIAAntiBloom = new CameraSpecificOptionEmpty<DORVILIA_AntiBloom>();
            DORVILIAPreExposureFlush = new CameraSpecificOptionEmpty<DORVILIA_PreExposureFlush>();
            DORVILIAReadoutSpeed = new CameraSpecificOptionEmpty<DORVILIA_ReadoutSpeed>();
            DORVILIAEnablePixelMasking = new CameraSpecificOptionBoolEmpty();
            DORVILIAPixelMasks = new CameraSpecificOptionEmpty<DORVILIAPixelMasks>();

            // Each preset's gain and offset, and the mode, are watched so that editing a preset or
            // switching mode recomputes the effective Gain and Offset. CustomGain and CustomOffset
            // are watched too, so in Custom mode a change to them is pushed into Gain and Offset.
            AddListen(CustomGain.Value.Value, AssertGainAndOffset);
            AddListen(CustomOffset.Value.Value, AssertGainAndOffset);
            AddListen(GOPresetLow.Gain, AssertGainAndOffset);
            AddListen(GOPresetLow.Offset, AssertGainAndOffset);
            AddListen(GOPresetMed.Gain, AssertGainAndOffset);
            AddListen(GOPresetMed.Offset, AssertGainAndOffset);
            AddListen(GOPresetHigh.Gain, AssertGainAndOffset);
            AddListen(GOPresetHigh.Offset, AssertGainAndOffset);
            AddListen(GOPresetMode.Value, AssertGainAndOffset);

            // This seeds Gain and Offset once from the options as constructed. Without it, the
            // handlers would keep their initial state until one of the watched values changed.
            AssertGainAndOffset();
        }

        /// <summary>
        /// Binds every device-backed option to one open camera handle. Each option created in the
        /// constructor needs a line here, or it keeps no handle while the rest are bound. The DORVILIA
        /// options are not device-backed and take no handle.
        /// </summary>
        public void SetHandle(IntPtr handle)
        {
            fx3Version.SetHandle(handle);
            fpgaVersion.SetHandle(handle);
            goPresetLow.SetHandle(handle);
            goPresetMed.SetHandle(handle);
            goPresetHigh.SetHandle(handle);
            goPresetMode.SetHandle(handle);
            customGain.SetHandle(handle);
            customOffset.SetHandle(handle);
            alternative.SetHandle(handle);

            evenIllumination.SetHandle(handle);
            padData.SetHandle(handle);
            exposureSpeed.SetHandle(handle);

            bitSendMode.SetHandle(handle);

            powerSaveDuringLongExposure.SetHandle(handle);

            sensorTemp.SetHandle(handle);
            windowHeater.SetHandle(handle);

            debugIOLine0.SetHandle(handle);
            debugIOLine1.SetHandle(handle);
            debugIOLine2.SetHandle(handle);
            debugIOLine3.SetHandle(handle);

            sonyIMXA3V3SupplyMode.SetHandle(handle);
            sonyIMXA3V3StartExposureDelay.SetHandle(handle);
            sonyIMXA3V3EndExposureDelay.SetHandle(handle);
            sonyIMXSensorIsPowered.SetHandle(handle);

            e2vADCSelect.SetHandle(handle);
            e2vGainABC.SetHandle(handle);
            e2vDAC0.SetHandle(handle);
            e2vDAC1.SetHandle(handle);
            e2vDAC2.SetHandle(handle);
            e2vDAC3.SetHandle(handle);
            e2vDAC4.SetHandle(handle);
            e2vDAC5.SetHandle(handle);
            e2vDAC6.SetHandle(handle);
            e2vDAC7.SetHandle(handle);
            e2vOverride.SetHandle(handle);
            e2vOverrideWavePeriod.SetHandle(handle);
            e2vOverrideVoltageReg.SetHandle(handle);
            e2vOverrideWaveEn.SetHandle(handle);
        }

        /// <summary>
        /// Recomputes both derived handlers from the current mode by running the extension-method
        /// selection above. It runs once at the end of the constructor and then from every listener
        /// registered there. Example: with mode High, editing GOPresetLow's gain still triggers
        /// this method, but Gain keeps GOPresetHigh's gain.
        /// </summary>
        private void AssertGainAndOffset()
        {
            // Gain and offset are recomputed together, so a change to one source value refreshes
            // both handlers.
            gain.Value = this.Gain();
            offset.Value = this.Offset();
        }


        /// <summary>
        /// Asks the sensor temperature option to refresh its value through RefreshValue. No other
        /// option in this class has a refresh entry point.
        /// </summary>
        public void RefreshSensorTemp()
        {
            sensorTemp.RefreshValue();
        }

        #region Properties
        /// <summary>
        /// Each property returns the same field instance every time, typed as its interface, so
        /// callers share one option object rather than receiving copies.
        /// </summary>
        public ICameraSpecificOptionVersion FX3Version => fx3Version;
        public ICameraSpecificOptionVersion FPGAVersion => fpgaVersion;
        public ICameraSpecificOptionGainOffsetPreset GOPresetLow => goPresetLow;
        public ICameraSpecificOptionGainOffsetPreset GOPresetMed => goPresetMed;
        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh => goPresetHigh;
        /// <summary>
        /// Setting this mode's value triggers the listener registered in the constructor and moves
        /// Gain and Offset to the newly selected source.
        /// </summary>
        public ICameraSpecificOption<CameraSpecificOptionsGOPresetMode> GOPresetMode => goPresetMode;
        /// <summary>
        /// A change to CustomGain or CustomOffset in a preset mode also reruns the selection, but
        /// it leaves the result unchanged until the mode is Custom.
        /// </summary>
        public ICameraSpecificOptionUShortRange CustomGain => customGain;
        public ICameraSpecificOptionUShortRange CustomOffset => customOffset;

        public ICameraSpecificOptionBool Alternative => alternative;

        /// <summary>
        /// These are read-only views of the derived handlers. Readers see the selected preset's
        /// value or the custom value, or null for an unmatched mode.
        /// </summary>
        public ISmartHandler<UInt16?> Gain => gain;
        public ISmartHandler<UInt16?> Offset => offset;

        public ISmartAction SendValues { get; private set; }
        public ICameraSpecificOptionBool EvenIllumination => evenIllumination;
        public ICameraSpecificOptionBool PadData => padData;
        public ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> ExposureSpeed => exposureSpeed;
        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode => bitSendMode;
        public ICameraSpecificOptionBool PowerSaveDuringLongExposure => powerSaveDuringLongExposure;

        /// <summary>
        /// The value here changes only when something reads the camera again; RefreshSensorTemp is
        /// this class's way to trigger that.
        /// </summary>
        public ICameraSpecificOptionUShort SensorTemp => sensorTemp;

        public ICameraSpecificOptionBool WindowHeater => windowHeater;

        public ICameraSpecificOptionsDebugIOLine DebugIOLine0 => debugIOLine0;
        public ICameraSpecificOptionsDebugIOLine DebugIOLine1 => debugIOLine1;
        public ICameraSpecificOptionsDebugIOLine DebugIOLine2 => debugIOLine2;
        public ICameraSpecificOptionsDebugIOLine DebugIOLine3 => debugIOLine3;

        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode => sonyIMXA3V3SupplyMode;
        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay => sonyIMXA3V3StartExposureDelay;
        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay => sonyIMXA3V3EndExposureDelay;
        public ICameraSpecificOptionBool SonyIMXSensorIsPowered => sonyIMXSensorIsPowered;

        public ICameraSpecificOption<CameraSpecificOptionsE2VADCSelect> E2VADCSelect => e2vADCSelect;
        public ICameraSpecificOptionUShortRange E2VGainABC => e2vGainABC;
        public ICameraSpecificOptionUShortRange E2VDAC0 => e2vDAC0;
        public ICameraSpecificOptionUShortRange E2VDAC1 => e2vDAC1;
        public ICameraSpecificOptionUShortRange E2VDAC2 => e2vDAC2;
        public ICameraSpecificOptionUShortRange E2VDAC3 => e2vDAC3;
        public ICameraSpecificOptionUShortRange E2VDAC4 => e2vDAC4;
        public ICameraSpecificOptionUShortRange E2VDAC5 => e2vDAC5;
        public ICameraSpecificOptionUShortRange E2VDAC6 => e2vDAC6;
        public ICameraSpecificOptionUShortRange E2VDAC7 => e2vDAC7;
        public ICameraSpecificOptionBool E2VOverride => e2vOverride;
        public ICameraSpecificOptionUShortRange E2VOverrideWavePeriod => e2vOverrideWavePeriod;
        public ICameraSpecificOptionUShortRange E2VOverrideVoltageReg => e2vOverrideVoltageReg;
        public ICameraSpecificOptionUShortRange E2VOverrideWaveEn => e2vOverrideWaveEn;
        #endregion

        #region Dorvilia
        /// <summary>
        /// Each of these is assigned once in the constructor to an empty placeholder. The private
        /// setters stop outside code from replacing them.
        /// </summary>
        public ICameraSpecificOptionBool QSILEDIndicator { get; private set; }
        public ICameraSpecificOptionBool DORVILIASound { get; private set; }
        public ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode { get; private set; }
        public ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode { get; private set; }
        public ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority { get; private set; }
        public ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom { get; private set; }
        public ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush { get; private set; }
        public ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed { get; private set; }
        public ICameraSpecificOptionBool DORVILIAEnablePixelMasking { get; private set; }
        public ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks { get; private set; }
        #endregion
    }
}

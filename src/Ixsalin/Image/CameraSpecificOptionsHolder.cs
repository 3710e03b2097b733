/*
 * Keeps one holder object for every camera-specific option behind the ICameraSpecificOptions
 * interface, filled from another options object or emptied on demand. Every holder is created once
 * in the constructor. Set and Clear only call Set, SetFrom, SetHandler or Clear on those existing
 * holders and never reassign the fields. The getters return the holder objects themselves, so a
 * reference taken from this class is the same object after later Set or Clear calls. Clear is
 * Set(null), so both branches of Set list the same fields and must be kept in step when an option
 * is added.
 */
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    /// <summary>
    /// Field names mostly mirror the interface properties in camelCase, with two exceptions:
    /// GOPresetMode is backed by ixsalinHorizonGOPresetMode and QSILEDIndicator by
    /// dorviliaLEDIndicator.
    /// </summary>
    public class CameraSpecificOptionsHolder : ICameraSpecificOptions
    {
        /// <summary>
        /// Version holders, copied with the holders' Set method like most other options.
        /// </summary>
        CameraSpecificOptionVersionHolder fx3Version;
        CameraSpecificOptionVersionHolder fpgaVersion;
        /// <summary>
        /// The three preset holders are the only ones filled with SetFrom rather than Set in the
        /// copy branch of Set.
        /// </summary>
        CameraSpecificOptionGainOffsetPresetHolder goPresetLow;
        CameraSpecificOptionGainOffsetPresetHolder goPresetMed;
        CameraSpecificOptionGainOffsetPresetHolder goPresetHigh;
        CameraSpecificOptionHolder<CameraSpecificOptionsGOPresetMode> ixsalinHorizonGOPresetMode;
        
        CameraSpecificOptionUShortRangeHolder customGain;
        CameraSpecificOptionUShortRangeHolder customOffset;
        CameraSpecificOptionBoolHolder alternative;
        
        /// <summary>
        /// Gain and offset are SmartHandlerHolder&lt;ushort?&gt; rather than option holders. Set
        /// hands them the source's ISmartHandler&lt;ushort?&gt; through SetHandler, a different
        /// call from the option holders' Set.
        /// </summary>
        SmartHandlerHolder<ushort?> gain;
        SmartHandlerHolder<ushort?> offset;
        
        CameraSpecificOptionBoolHolder evenIllumination;
        CameraSpecificOptionBoolHolder padData;
        
        CameraSpecificOptionHolder<CameraSpecificOptionsExposureSpeed> exposureSpeed;
        CameraSpecificOptionHolder<CameraSpecificOptionsBitSendMode> bitSendMode;
        
        CameraSpecificOptionBoolHolder powerSaveDuringLongExposure;
        
        CameraSpecificOptionUShortHolder sensorTemp;
        CameraSpecificOptionBoolHolder windowHeater;
        
        /// <summary>
        /// Four independent holders, each paired with the same-numbered DebugIOLine property of the
        /// source in Set.
        /// </summary>
        CameraSpecificOptionsDebugIOLineHolder debugIOLine0;
        CameraSpecificOptionsDebugIOLineHolder debugIOLine1;
        CameraSpecificOptionsDebugIOLineHolder debugIOLine2;
        CameraSpecificOptionsDebugIOLineHolder debugIOLine3;

        CameraSpecificOptionHolder<CameraSpecificOptionsSonyIMXA3V3SupplyMode> sonyIMXA3V3SupplyMode;
        CameraSpecificOptionUShortRangeHolder sonyIMXA3V3StartExposureDelay;
        CameraSpecificOptionUShortRangeHolder sonyIMXA3V3EndExposureDelay;

        CameraSpecificOptionBoolHolder sonyIMXSensorIsPowered;

        CameraSpecificOptionHolder<CameraSpecificOptionsE2VADCSelect> e2vADCSelect;
        CameraSpecificOptionUShortRangeHolder e2vGainABC;
        CameraSpecificOptionUShortRangeHolder e2vDAC0;
        CameraSpecificOptionUShortRangeHolder e2vDAC1;
        CameraSpecificOptionUShortRangeHolder e2vDAC2;
        CameraSpecificOptionUShortRangeHolder e2vDAC3;
        CameraSpecificOptionUShortRangeHolder e2vDAC4;
        CameraSpecificOptionUShortRangeHolder e2vDAC5;
        CameraSpecificOptionUShortRangeHolder e2vDAC6;
        CameraSpecificOptionUShortRangeHolder e2vDAC7;
        CameraSpecificOptionBoolHolder e2vOverride;
        CameraSpecificOptionUShortRangeHolder e2vOverrideWavePeriod;
        CameraSpecificOptionUShortRangeHolder e2vOverrideVoltageReg;
        CameraSpecificOptionUShortRangeHolder e2vOverrideWaveEn;

        // DORVILIA
        CameraSpecificOptionBoolHolder dorviliaLEDIndicator;
        /// <summary>
        /// dorviliaLEDIndicator, just above, backs the interface's QSILEDIndicator property; the
        /// remaining DORVILIA fields back the DORVILIA-prefixed properties of the same name.
        /// </summary>
        CameraSpecificOptionBoolHolder dorviliaSound;
        CameraSpecificOptionHolder<DORVILIA_FanMode> dorviliaFanMode;
        CameraSpecificOptionHolder<DORVILIA_GainMode> dorviliaGainMode;
        CameraSpecificOptionHolder<DORVILIA_ShutterPriority> dorviliaShutterPriority;
        CameraSpecificOptionHolder<DORVILIA_AntiBloom> dorviliaAntiBloom;
        CameraSpecificOptionHolder<DORVILIA_PreExposureFlush> dorviliaPreExposureFlush;
        CameraSpecificOptionHolder<DORVILIA_ReadoutSpeed> dorviliaReadoutSpeed;
        CameraSpecificOptionBoolHolder dorviliaEnablePixelMasking;
        CameraSpecificOptionHolder<DORVILIAPixelMasks> dorviliaPixelMasks;

        /// <summary>
        /// Creates every holder up front so no field is null afterwards. Set and Clear rely on this
        /// because they call methods on each field without checking it.
        /// </summary>
        public CameraSpecificOptionsHolder()
        {
            fx3Version = new CameraSpecificOptionVersionHolder();
            fpgaVersion = new CameraSpecificOptionVersionHolder();
            goPresetLow = new CameraSpecificOptionGainOffsetPresetHolder();
            goPresetMed = new CameraSpecificOptionGainOffsetPresetHolder();
            goPresetHigh = new CameraSpecificOptionGainOffsetPresetHolder();
            ixsalinHorizonGOPresetMode = new CameraSpecificOptionHolder<CameraSpecificOptionsGOPresetMode>();
            customGain = new CameraSpecificOptionUShortRangeHolder();
            customOffset = new CameraSpecificOptionUShortRangeHolder();
            alternative = new CameraSpecificOptionBoolHolder();
            gain = new SmartHandlerHolder<ushort?>();
            offset = new SmartHandlerHolder<ushort?>();
            evenIllumination = new CameraSpecificOptionBoolHolder();
            padData = new CameraSpecificOptionBoolHolder();
            exposureSpeed = new CameraSpecificOptionHolder<CameraSpecificOptionsExposureSpeed>();
            bitSendMode = new CameraSpecificOptionHolder<CameraSpecificOptionsBitSendMode>();
            powerSaveDuringLongExposure = new CameraSpecificOptionBoolHolder();
            sensorTemp = new CameraSpecificOptionUShortHolder();
            windowHeater = new CameraSpecificOptionBoolHolder();
            debugIOLine0 = new CameraSpecificOptionsDebugIOLineHolder();
            debugIOLine1 = new CameraSpecificOptionsDebugIOLineHolder();
            debugIOLine2 = new CameraSpecificOptionsDebugIOLineHolder();
            debugIOLine3 = new CameraSpecificOptionsDebugIOLineHolder();
            sonyIMXA3V3SupplyMode = new CameraSpecificOptionHolder<CameraSpecificOptionsSonyIMXA3V3SupplyMode>();
            sonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeHolder();
            sonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeHolder();
            sonyIMXSensorIsPowered = new CameraSpecificOptionBoolHolder();
            e2vADCSelect = new CameraSpecificOptionHolder<CameraSpecificOptionsE2VADCSelect>();
            e2vGainABC = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC0 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC1 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC2 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC3 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC4 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC5 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC6 = new CameraSpecificOptionUShortRangeHolder();
            e2vDAC7 = new CameraSpecificOptionUShortRangeHolder();
            e2vOverride = new CameraSpecificOptionBoolHolder();
            e2vOverrideWavePeriod = new CameraSpecificOptionUShortRangeHolder();
            e2vOverrideVoltageReg = new CameraSpecificOptionUShortRangeHolder();
            e2vOverrideWaveEn = new CameraSpecificOptionUShortRangeHolder();
            dorviliaLEDIndicator = new CameraSpecificOptionBoolHolder();
            dorviliaSound = new CameraSpecificOptionBoolHolder();
            dorviliaFanMode = new CameraSpecificOptionHolder<DORVILIA_FanMode>();
            dorviliaGainMode = new CameraSpecificOptionHolder<DORVILIA_GainMode>();
            dorviliaShutterPriority = new CameraSpecificOptionHolder<DORVILIA_ShutterPriority>();
            dorviliaAntiBloom = new CameraSpecificOptionHolder<DORVILIA_AntiBloom>();
            dorviliaPreExposureFlush = new CameraSpecificOptionHolder<DORVILIA_PreExposureFlush>();
            dorviliaReadoutSpeed = new CameraSpecificOptionHolder<DORVILIA_ReadoutSpeed>();
            dorviliaEnablePixelMasking = new CameraSpecificOptionBoolHolder();
            dorviliaPixelMasks = new CameraSpecificOptionHolder<DORVILIAPixelMasks>();
        }

        /// <summary>
        /// Delegates to Set(null), so clearing and copying live in one method and the null branch
        /// there empties every holder.
        /// </summary>
        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Copies from options into the existing holders, or clears them all when options is null.
        /// Each field appears once in each branch, so a field listed in only one branch would keep
        /// data from an earlier source after the other branch runs.
        /// </summary>
        public void Set(ICameraSpecificOptions options)
        {
            // A null source means no options: every holder is cleared instead of being left with
            // values from an earlier source.
            if (options == null)
            {
                this.fx3Version.Clear();
                this.fpgaVersion.Clear();
                this.goPresetLow.Clear();
                this.goPresetMed.Clear();
                this.goPresetHigh.Clear();
                this.ixsalinHorizonGOPresetMode.Clear();
                this.customGain.Clear();
                this.customOffset.Clear();
                this.alternative.Clear();
                this.evenIllumination.Clear();
                this.padData.Clear();
                this.exposureSpeed.Clear();
                this.bitSendMode.Clear();
                this.powerSaveDuringLongExposure.Clear();
                this.sensorTemp.Clear();
                this.windowHeater.Clear();

                // The gain and offset holders have their own Clear, the counterpart of the
                // SetHandler call in the copy branch.
                this.gain.Clear();
                this.offset.Clear();

                this.debugIOLine0.Clear();
                this.debugIOLine1.Clear();
                this.debugIOLine2.Clear();
                this.debugIOLine3.Clear();

                this.sonyIMXA3V3SupplyMode.Clear();
                this.sonyIMXA3V3StartExposureDelay.Clear();
                this.sonyIMXA3V3EndExposureDelay.Clear();
                this.sonyIMXSensorIsPowered.Clear();

                this.e2vADCSelect.Clear();
                this.e2vGainABC.Clear();
                this.e2vDAC0.Clear();
                this.e2vDAC1.Clear();
                this.e2vDAC2.Clear();
                this.e2vDAC3.Clear();
                this.e2vDAC4.Clear();
                this.e2vDAC5.Clear();
                this.e2vDAC6.Clear();
                this.e2vDAC7.Clear();
                this.e2vOverride.Clear();
                this.e2vOverrideWavePeriod.Clear();
                this.e2vOverrideVoltageReg.Clear();
                this.e2vOverrideWaveEn.Clear();

                // dorviliaLEDIndicator is cleared with the DORVILIA group; in the copy branch it
                // is filled from QSILEDIndicator.
                this.dorviliaLEDIndicator.Clear();
                this.dorviliaSound.Clear();
                this.dorviliaFanMode.Clear();
                this.dorviliaGainMode.Clear();
                this.dorviliaShutterPriority.Clear();
                this.dorviliaAntiBloom.Clear();
                this.dorviliaPreExposureFlush.Clear();
                this.dorviliaReadoutSpeed.Clear();
                this.dorviliaEnablePixelMasking.Clear();
                this.dorviliaPixelMasks.Clear();
            }
            else
            {
                // Each holder receives the matching property of options. The holders themselves
                // are not replaced, so objects handed out earlier by the getters are still the
                // ones this class exposes.
                this.fx3Version.Set(options.FX3Version);
                this.fpgaVersion.Set(options.FPGAVersion);
                // The presets are filled with SetFrom, the only call in this branch not named Set
                // or SetHandler.
                this.goPresetLow.SetFrom(options.GOPresetLow);
                this.goPresetMed.SetFrom(options.GOPresetMed);
                this.goPresetHigh.SetFrom(options.GOPresetHigh);
                // The source's GOPresetMode goes into ixsalinHorizonGOPresetMode, the field the
                // GOPresetMode getter returns.
                this.ixsalinHorizonGOPresetMode.Set(options.GOPresetMode);
                this.customGain.Set(options.CustomGain);
                this.customOffset.Set(options.CustomOffset);
                this.alternative.Set(options.Alternative);
                this.evenIllumination.Set(options.EvenIllumination);
                this.padData.Set(options.PadData);
                this.exposureSpeed.Set(options.ExposureSpeed);
                this.bitSendMode.Set(options.BitSendMode);
                this.powerSaveDuringLongExposure.Set(options.PowerSaveDuringLongExposure);
                this.sensorTemp.Set(options.SensorTemp);
                this.windowHeater.Set(options.WindowHeater);

                // Gain and Offset pass the source's ISmartHandler<ushort?> objects to SetHandler
                // instead of to an option Set.
                this.gain.SetHandler(options.Gain);
                this.offset.SetHandler(options.Offset);

                // Each debug line is paired with the same-numbered line of the source; swapping
                // indexes here would cross the lines over.
                this.debugIOLine0.Set(options.DebugIOLine0);
                this.debugIOLine1.Set(options.DebugIOLine1);
                this.debugIOLine2.Set(options.DebugIOLine2);
                this.debugIOLine3.Set(options.DebugIOLine3);

                // The Sony IMX and E2V options are copied one to one, and E2VDAC0 to E2VDAC7 map
                // to e2vDAC0 to e2vDAC7 by index.
                this.sonyIMXA3V3SupplyMode.Set(options.SonyIMXA3V3SupplyMode);
                this.sonyIMXA3V3StartExposureDelay.Set(options.SonyIMXA3V3StartExposureDelay);
                this.sonyIMXA3V3EndExposureDelay.Set(options.SonyIMXA3V3EndExposureDelay);
                this.sonyIMXSensorIsPowered.Set(options.SonyIMXSensorIsPowered);
                this.e2vADCSelect.Set(options.E2VADCSelect);
                this.e2vGainABC.Set(options.E2VGainABC);
                this.e2vDAC0.Set(options.E2VDAC0);
                this.e2vDAC1.Set(options.E2VDAC1);
                this.e2vDAC2.Set(options.E2VDAC2);
                this.e2vDAC3.Set(options.E2VDAC3);
                this.e2vDAC4.Set(options.E2VDAC4);
                this.e2vDAC5.Set(options.E2VDAC5);
                this.e2vDAC6.Set(options.E2VDAC6);
                this.e2vDAC7.Set(options.E2VDAC7);
                this.e2vOverride.Set(options.E2VOverride);
                this.e2vOverrideWavePeriod.Set(options.E2VOverrideWavePeriod);
                this.e2vOverrideVoltageReg.Set(options.E2VOverrideVoltageReg);
                this.e2vOverrideWaveEn.Set(options.E2VOverrideWaveEn);

                // The DORVILIA options are copied last; their order does not matter as each holder is
                // set independently.
                this.dorviliaLEDIndicator.Set(options.QSILEDIndicator);
                this.dorviliaSound.Set(options.DORVILIASound);
                this.dorviliaFanMode.Set(options.DORVILIAFanMode);
                this.dorviliaGainMode.Set(options.DORVILIAGainMode);
                this.dorviliaShutterPriority.Set(options.DORVILIAShutterPriority);
                this.dorviliaAntiBloom.Set(options.DORVILIAAntiBloom);
                this.dorviliaPreExposureFlush.Set(options.DORVILIAPreExposureFlush);
                this.dorviliaReadoutSpeed.Set(options.DORVILIAReadoutSpeed);
                this.dorviliaEnablePixelMasking.Set(options.DORVILIAEnablePixelMasking);
                this.dorviliaPixelMasks.Set(options.DORVILIAPixelMasks);
            }
        }

        #region ICameraSpecificOption Members

        /// <summary>
        /// Getters return the holder fields directly, typed as interfaces, so callers receive the
        /// holder object itself rather than a copy taken at the time of the call.
        /// </summary>
        public ICameraSpecificOptionVersion FX3Version
        {
            get { return fx3Version; }
        }

        public ICameraSpecificOptionVersion FPGAVersion
        {
            get { return fpgaVersion; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetLow
        {
            get { return goPresetLow; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetMed
        {
            get { return goPresetMed; }
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh
        {
            get { return goPresetHigh; }
        }

        /// <summary>
        /// Backed by ixsalinHorizonGOPresetMode, the one field here whose name does not follow its
        /// property.
        /// </summary>
        public ICameraSpecificOption<CameraSpecificOptionsGOPresetMode> GOPresetMode
        {
            get { return ixsalinHorizonGOPresetMode; }
        }

        public ICameraSpecificOptionUShortRange CustomGain
        {
            get { return customGain; }
        }

        public ICameraSpecificOptionUShortRange CustomOffset
        {
            get { return customOffset; }
        }

        public ICameraSpecificOptionBool Alternative
        {
            get { return alternative; }
        }

        public ICameraSpecificOptionBool EvenIllumination
        {
            get { return evenIllumination; }
        }

        public ICameraSpecificOptionBool PadData
        {
            get { return padData; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> ExposureSpeed
        {
            get { return exposureSpeed; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode
        {
            get { return bitSendMode; }
        }

        public ICameraSpecificOptionBool PowerSaveDuringLongExposure
        {
            get { return powerSaveDuringLongExposure; }
        }

        public ICameraSpecificOptionUShort SensorTemp
        {
            get { return sensorTemp; }
        }

        public ICameraSpecificOptionBool WindowHeater
        {
            get { return windowHeater; }
        }

        /// <summary>
        /// Gain and Offset expose the SmartHandlerHolder objects as ISmartHandler&lt;ushort?&gt;,
        /// the same objects that SetHandler and Clear act on in Set.
        /// </summary>
        public ISmartHandler<ushort?> Gain
        {
            get { return gain; }
        }

        public ISmartHandler<ushort?> Offset
        {
            get { return offset; }
        }

        /// <summary>
        /// Each index returns its own holder. Unlike CameraSpecificOptionsEmpty, the four lines
        /// here are four distinct objects built in the constructor.
        /// </summary>
        public ICameraSpecificOptionsDebugIOLine DebugIOLine0
        {
            get { return debugIOLine0; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine1
        {
            get { return debugIOLine1; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine2
        {
            get { return debugIOLine2; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine3
        {
            get { return debugIOLine3; }
        }
        
        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
        {
            get { return sonyIMXA3V3SupplyMode; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay
        {
            get { return sonyIMXA3V3StartExposureDelay; }
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay
        {
            get { return sonyIMXA3V3EndExposureDelay; }
        }

        public ICameraSpecificOptionBool SonyIMXSensorIsPowered
        {
            get { return sonyIMXSensorIsPowered; }
        }

        public ICameraSpecificOption<CameraSpecificOptionsE2VADCSelect> E2VADCSelect
        {
            get { return e2vADCSelect; }
        }

        public ICameraSpecificOptionUShortRange E2VGainABC
        {
            get { return e2vGainABC; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC0
        {
            get { return e2vDAC0; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC1
        {
            get { return e2vDAC1; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC2
        {
            get { return e2vDAC2; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC3
        {
            get { return e2vDAC3; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC4
        {
            get { return e2vDAC4; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC5
        {
            get { return e2vDAC5; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC6
        {
            get { return e2vDAC6; }
        }

        public ICameraSpecificOptionUShortRange E2VDAC7
        {
            get { return e2vDAC7; }
        }

        public ICameraSpecificOptionBool E2VOverride
        {
            get { return e2vOverride; }
        }

        public ICameraSpecificOptionUShortRange E2VOverrideWavePeriod
        {
            get { return e2vOverrideWavePeriod; }
        }

        public ICameraSpecificOptionUShortRange E2VOverrideVoltageReg
        {
            get { return e2vOverrideVoltageReg; }
        }

        public ICameraSpecificOptionUShortRange E2VOverrideWaveEn
        {
            get { return e2vOverrideWaveEn; }
        }

        /// <summary>
        /// Backed by dorviliaLEDIndicator. The property and field names differ, so renaming either
        /// one means updating this getter and both branches of Set.
        /// </summary>
        public ICameraSpecificOptionBool QSILEDIndicator
        {
            get { return this.dorviliaLEDIndicator; }
        }

        public ICameraSpecificOptionBool DORVILIASound
        {
            get { return this.dorviliaSound; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_FanMode> DORVILIAFanMode
        {
            get { return this.dorviliaFanMode; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_GainMode> DORVILIAGainMode
        {
            get { return this.dorviliaGainMode; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_ShutterPriority> DORVILIAShutterPriority
        {
            get { return this.dorviliaShutterPriority; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_AntiBloom> DORVILIAAntiBloom
        {
            get { return this.dorviliaAntiBloom; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush
        {
            get { return this.dorviliaPreExposureFlush; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed
        {
            get { return this.dorviliaReadoutSpeed; }
        }

        public ICameraSpecificOptionBool DORVILIAEnablePixelMasking
        {
            get { return this.dorviliaEnablePixelMasking; }
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIAPixelMasks> DORVILIAPixelMasks
        {
            get { return this.dorviliaPixelMasks; }
        }

        #endregion
    }
}

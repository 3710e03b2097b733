/*
 * Supplies an ICameraSpecificOptions in which each option is an empty option object, either one
 * built per instance or one read from a static Empty member. The constructor gives every
 * auto-property a new object of the matching ...Empty type, chosen by the option's value type:
 * bool, ushort, ushort range, version, gain/offset preset, or a generic one over an enum or
 * DORVILIA type. Gain, Offset, the four debug lines and SendValues store nothing and are read from
 * static Empty members each time. AddPadding is the exception: it returns a per-instance
 * Core.SmartHandler<bool> created in the constructor. A shared instance is available through the
 * static Empty property, and callers may also construct their own.
 */
namespace Ixsalin.Image
{
    public class CameraSpecificOptionsEmpty : ICameraSpecificOptions
    {
        /// <summary>
        /// Created once when the type is initialized and handed to every caller of Empty, so
        /// whatever state its AddPadding handler holds is shared by all users of Empty.
        /// </summary>
        static ICameraSpecificOptions empty = new CameraSpecificOptionsEmpty();
        /// <summary>
        /// Returns that one shared instance on every read; instances built with the public
        /// constructor are separate objects with their own AddPadding handler.
        /// </summary>
        public static ICameraSpecificOptions Empty { get { return empty; } }

        /// <summary>
        /// The only field in this class, and the only member whose object is a general
        /// Core.SmartHandler&lt;bool&gt; rather than an ...Empty type; it is created per instance
        /// and returned by AddPadding.
        /// </summary>
        Ixsalin.Core.SmartHandler<bool> ixsalinHorizonAddPadding;

        /// <summary>
        /// Assigns every auto-property, so each instance owns its own empty option objects; the
        /// members read from static Empty sources are not created here.
        /// </summary>
        public CameraSpecificOptionsEmpty()
        {
            // The two version properties get separate objects of the same empty version type.
            FX3Version = new CameraSpecificOptionVersionEmpty();
            FPGAVersion = new CameraSpecificOptionVersionEmpty();

            // Each of the three presets gets its own object of the same empty preset type, so they
            // are never the same reference.
            GOPresetLow = new CameraSpecificOptionGainOffsetPresetEmpty();
            GOPresetMed = new CameraSpecificOptionGainOffsetPresetEmpty();
            GOPresetHigh = new CameraSpecificOptionGainOffsetPresetEmpty();
            // Options with an enum-like value use the generic CameraSpecificOptionEmpty<T>, one
            // closed type per value type; bool, ushort and ushort-range options have their own
            // non-generic empty types.
            GOPresetMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsGOPresetMode>();
            CustomGain = new CameraSpecificOptionUShortRangeEmpty();
            CustomOffset = new CameraSpecificOptionUShortRangeEmpty();
            Alternative = new CameraSpecificOptionBoolEmpty();
            EvenIllumination = new CameraSpecificOptionBoolEmpty();
            PadData = new CameraSpecificOptionBoolEmpty();
            ExposureSpeed = new CameraSpecificOptionEmpty<CameraSpecificOptionsExposureSpeed>();
            BitSendMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsBitSendMode>();
            PowerSaveDuringLongExposure = new CameraSpecificOptionBoolEmpty();
            SensorTemp = new CameraSpecificOptionUShortEmpty();
            WindowHeater = new CameraSpecificOptionBoolEmpty();

            // The Sony IMX, E2V and DORVILIA groups follow the same pattern: one empty object per
            // option, typed by the option's value.
            SonyIMXA3V3SupplyMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsSonyIMXA3V3SupplyMode>();
            SonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeEmpty();
            SonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeEmpty();
            SonyIMXSensorIsPowered = new CameraSpecificOptionBoolEmpty();

            E2VADCSelect = new CameraSpecificOptionEmpty<CameraSpecificOptionsE2VADCSelect>();
            E2VGainABC = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC0 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC1 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC2 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC3 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC4 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC5 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC6 = new CameraSpecificOptionUShortRangeEmpty();
            E2VDAC7 = new CameraSpecificOptionUShortRangeEmpty();
            E2VOverride = new CameraSpecificOptionBoolEmpty();
            E2VOverrideWavePeriod = new CameraSpecificOptionUShortRangeEmpty();
            E2VOverrideVoltageReg = new CameraSpecificOptionUShortRangeEmpty();
            E2VOverrideWaveEn = new CameraSpecificOptionUShortRangeEmpty();

            QSILEDIndicator = new CameraSpecificOptionBoolEmpty();
            DORVILIASound = new CameraSpecificOptionBoolEmpty();
            // The DORVILIA types live in Ixsalin.Core.DORVILIA and are written out in full here
            // because this file has no using directives.
            DORVILIAFanMode = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_FanMode>();
            DORVILIAGainMode = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_GainMode>();
            DORVILIAShutterPriority = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_ShutterPriority>();
            DORVILIAAntiBloom = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_AntiBloom>();
            DORVILIAPreExposureFlush = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_PreExposureFlush>();
            DORVILIAReadoutSpeed = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIA_ReadoutSpeed>();
            DORVILIAEnablePixelMasking = new CameraSpecificOptionBoolEmpty();
            DORVILIAPixelMasks = new CameraSpecificOptionEmpty<Ixsalin.Core.DORVILIA.DORVILIAPixelMasks>();
            // Created last. Unlike the objects above, it is a general handler, so AddPadding on
            // each instance returns its own SmartHandler<bool>.
            ixsalinHorizonAddPadding = new Ixsalin.Core.SmartHandler<bool>();
        }

        /// <summary>
        /// Private setters: only the constructor assigns these properties, so each one keeps the
        /// same object for the life of the instance.
        /// </summary>
        public ICameraSpecificOptionVersion FX3Version
        {
            get;
            private set;
        }

        public ICameraSpecificOptionVersion FPGAVersion
        {
            get;
            private set;
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetLow
        {
            get;
            private set;
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetMed
        {
            get;
            private set;
        }

        public ICameraSpecificOptionGainOffsetPreset GOPresetHigh
        {
            get;
            private set;
        }

        public ICameraSpecificOption<CameraSpecificOptionsGOPresetMode> GOPresetMode
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange CustomGain
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange CustomOffset
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool Alternative
        {
            get;
            private set;
        }

        /// <summary>
        /// Not stored. Every read returns whatever SmartHandler.Empty&lt;ushort?&gt;() yields, so
        /// Gain and Offset keep no per-instance state in this class.
        /// </summary>
        public Ixsalin.Core.ISmartHandler<ushort?> Gain
        {
            get { return Ixsalin.Core.SmartHandler.Empty<ushort ?>(); }
        }

        public Ixsalin.Core.ISmartHandler<ushort?> Offset
        {
            get { return Ixsalin.Core.SmartHandler.Empty<ushort ?>(); }
        }

        public ICameraSpecificOptionBool EvenIllumination
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool PadData
        {
            get;
            private set;
        }

        public ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> ExposureSpeed
        {
            get;
            private set;
        }

        public ICameraSpecificOption<CameraSpecificOptionsBitSendMode> BitSendMode
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool PowerSaveDuringLongExposure
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShort SensorTemp
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool WindowHeater
        {
            get;
            private set;
        }

        /// <summary>
        /// All four debug lines are read from the same static
        /// CameraSpecificOptionsDebugIOLineEmpty.Empty property; nothing per line is created or
        /// stored.
        /// </summary>
        public ICameraSpecificOptionsDebugIOLine DebugIOLine0
        {
            get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine1
        {
            get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine2
        {
            get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
        }

        public ICameraSpecificOptionsDebugIOLine DebugIOLine3
        {
            get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; }
        }   

        public ICameraSpecificOption<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3StartExposureDelay
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange SonyIMXA3V3EndExposureDelay
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool SonyIMXSensorIsPowered
        {
            get;
            private set;
        }

        public ICameraSpecificOption<CameraSpecificOptionsE2VADCSelect> E2VADCSelect
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VGainABC
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC0
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC1
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC2
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC3
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC4
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC5
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC6
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VDAC7
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool E2VOverride
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VOverrideWavePeriod
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VOverrideVoltageReg
        {
            get;
            private set;
        }

        public ICameraSpecificOptionUShortRange E2VOverrideWaveEn
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the per-instance handler typed as ISetableSmartHandler&lt;bool&gt;; no other
        /// member of this class is handed out through a settable interface.
        /// </summary>
        public Core.ISetableSmartHandler<bool> AddPadding
        {
            get { return ixsalinHorizonAddPadding; }
        }

        /// <summary>
        /// Read from the static SmartAction.Empty on every access; no action is created or kept per
        /// instance.
        /// </summary>
        public Core.ISmartAction SendValues
        {
            get { return Ixsalin.Core.SmartAction.Empty; }
        }

        /// <summary>
        /// QSILEDIndicator is grouped with the DORVILIA options and, like the other bool options,
        /// gets its empty object once in the constructor.
        /// </summary>
        public ICameraSpecificOptionBool QSILEDIndicator
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool DORVILIASound
        {
            get;
            private set;
        }

        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_FanMode> DORVILIAFanMode
        {
            get;
            private set;
        }
        
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_GainMode> DORVILIAGainMode
        {
            get;
            private set;
        }
        
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_ShutterPriority> DORVILIAShutterPriority
        {
            get;
            private set;
        }
        
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_AntiBloom> DORVILIAAntiBloom
        {
            get;
            private set;
        }
        
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush
        {
            get;
            private set;
        }
        
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed
        {
            get;
            private set;
        }

        public ICameraSpecificOptionBool DORVILIAEnablePixelMasking
        {
            get;
            private set;
        }

        /// <summary>
        /// Follows the same generic pattern as the enum options, closed over DORVILIAPixelMasks.
        /// </summary>
        public ICameraSpecificOption<Ixsalin.Core.DORVILIA.DORVILIAPixelMasks> DORVILIAPixelMasks
        {
            get;
            private set;
        }
    }
}

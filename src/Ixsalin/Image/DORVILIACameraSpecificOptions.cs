/*
 * Assembles the full set of camera-specific options for a camera driven through an IQSIDLL object.
 * The constructor builds ten option objects from matching setter, getter and capability members of
 * that object, and fills every other option slot with a placeholder that reports the option as
 * absent. SetHandle then passes the camera handle to those ten objects only. Each placeholder is
 * created once and kept in a private-set property, while Gain, Offset and the debug IO lines are
 * produced by their getters.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
	/// <summary>
	/// Exposes the DORVILIA-driver options for a DORVILIA camera; every option that belongs to other camera
	/// families gets an inert placeholder so callers can bind to any member without null checks.
	/// </summary>
	public class DORVILIACameraSpecificOptions : ICameraSpecificOptions
	{
		/// <summary>
		/// Kept from the constructor; the option objects receive the dll's members directly rather
		/// than going through this field.
		/// </summary>
		private IQSIDLL dll;
		/// <summary>
		/// Backs AddPadding as a plain local handler with no link to the dll.
		/// </summary>
		private SmartHandler<bool> ixsalinHorizonAddPadding;

		public DORVILIACameraSpecificOptions (IQSIDLL dll)
		{
			this.dll = dll;
			// Each DORVILIA option pairs a driver setter, getter and capability query; passing true
			// instead of a query marks the option as always available.
			this.dorviliaLEDIndicator = new DORVILIACameraSpecificOptionBool (dll.SetLEDEnabled, dll.GetLEDEnabled, dll.GetCanSetLEDEnabled);
			this.dorviliaSound = new DORVILIACameraSpecificOptionBool (dll.SetSoundEnabled, dll.GetSoundEnabled, dll.GetCanSetSoundEnabled);
			this.dorviliaFanMode = new DORVILIACameraSpecificOption<DORVILIA_FanMode>(dll.SetFanMode, dll.GetFanMode, true);
			this.dorviliaGainMode = new DORVILIACameraSpecificOption<DORVILIA_GainMode>(dll.SetGainMode, dll.GetGainMode, dll.GetCanSetGainMode);
			this.dorviliaShutterPriority = new DORVILIACameraSpecificOption<DORVILIA_ShutterPriority>(dll.SetShutterPriority, dll.GetShutterPriority, dll.GetCanSetShutterPriorityEx);
			this.dorviliaAntiBloom = new DORVILIACameraSpecificOption<DORVILIA_AntiBloom>(dll.SetAntiBlooming, dll.GetAntiBlooming, dll.GetCanSetAntiBlooming);
			this.dorviliaPreExposureFlush = new DORVILIACameraSpecificOption<DORVILIA_PreExposureFlush>(dll.SetPreExposureFlush, dll.GetPreExposureFlush, dll.GetCanSetPreExposureFlush);
			this.dorviliaReadoutSpeed = new DORVILIACameraSpecificOption<DORVILIA_ReadoutSpeed>(dll.SetReadoutSpeed, dll.GetReadoutSpeed, dll.GetCanSetReadoutSpeed);
			this.dorviliaEnablePixelMasking = new DORVILIACameraSpecificOptionBool(dll.SetMaskPixels, dll.GetMaskPixels, true);
			// Fan mode, pixel masking and pixel masks are the three options built with true
			// instead of a capability query.
			this.dorviliaPixelMasks = new DORVILIACameraSpecificOption<DORVILIAPixelMasks> (dll.SetPixelMaskEx, dll.GetPixelMaskEx, true);
			// The version and gain/offset preset slots report HasOption false, so their nullable
			// and text helpers see absent or zero values.
			this.FX3Version = new CameraSpecificOptionVersionEmpty ();
			this.FPGAVersion = new CameraSpecificOptionVersionEmpty ();
			this.GOPresetLow = new CameraSpecificOptionGainOffsetPresetEmpty ();
			this.GOPresetMed = new CameraSpecificOptionGainOffsetPresetEmpty ();
			this.GOPresetHigh = new CameraSpecificOptionGainOffsetPresetEmpty ();
			this.GOPresetMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsGOPresetMode> ();
			this.EvenIllumination = new CameraSpecificOptionBoolEmpty ();
			this.PadData = new CameraSpecificOptionBoolEmpty ();
			this.ExposureSpeed = new CameraSpecificOptionEmpty<CameraSpecificOptionsExposureSpeed> ();
			this.BitSendMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsBitSendMode> ();
			this.PowerSaveDuringLongExposure = new CameraSpecificOptionBoolEmpty ();
			this.CustomGain = new CameraSpecificOptionUShortRangeEmpty ();
			this.CustomOffset = new CameraSpecificOptionUShortRangeEmpty ();
			this.Alternative = new CameraSpecificOptionBoolEmpty ();
			// SensorTemp is the only slot using the single-value ushort placeholder; the other
			// numeric slots use the range placeholder.
			this.SensorTemp = new CameraSpecificOptionUShortEmpty ();
			this.WindowHeater = new CameraSpecificOptionBoolEmpty ();
			// The Sony and E2V slots below are all placeholders, so code written for those sensors
			// can read them here and finds HasOption false.
			this.SonyIMXA3V3SupplyMode = new CameraSpecificOptionEmpty<CameraSpecificOptionsSonyIMXA3V3SupplyMode> ();
			this.SonyIMXA3V3StartExposureDelay = new CameraSpecificOptionUShortRangeEmpty ();
			this.SonyIMXA3V3EndExposureDelay = new CameraSpecificOptionUShortRangeEmpty ();
			this.SonyIMXSensorIsPowered = new CameraSpecificOptionBoolEmpty ();
			this.E2VADCSelect = new CameraSpecificOptionEmpty<CameraSpecificOptionsE2VADCSelect> ();
			this.E2VGainABC = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VOverride = new CameraSpecificOptionBoolEmpty ();
			this.E2VOverrideWavePeriod = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VOverrideVoltageReg = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VOverrideWaveEn = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC0 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC1 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC2 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC3 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC4 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC5 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC6 = new CameraSpecificOptionUShortRangeEmpty ();
			this.E2VDAC7 = new CameraSpecificOptionUShortRangeEmpty ();
			// The parameterless constructor is used here, unlike the other handlers in these files
			// that take an explicit false; the starting value is whatever SmartHandler gives by
			// default.
			this.ixsalinHorizonAddPadding = new SmartHandler<bool> ();
		}

		/// <summary>
		/// Must be called after connecting so each DORVILIA option talks to the right camera; the
		/// placeholders are left alone because they hold no handle.
		/// </summary>
		public void SetHandle (uint handle)
		{
			// Calling this again passes the new handle to the same ten objects; the options keep
			// their own handle state, so nothing is stored at this level.
			this.dorviliaLEDIndicator.SetHandle (handle);
			this.dorviliaSound.SetHandle (handle);
			this.dorviliaFanMode.SetHandle (handle);
			this.dorviliaGainMode.SetHandle (handle);
			this.dorviliaShutterPriority.SetHandle (handle);
			this.dorviliaAntiBloom.SetHandle (handle);
			this.dorviliaPreExposureFlush.SetHandle (handle);
			this.dorviliaReadoutSpeed.SetHandle (handle);
			this.dorviliaEnablePixelMasking.SetHandle (handle);
			this.dorviliaPixelMasks.SetHandle (handle);
		}

		/// <summary>
		/// Each DORVILIA option is stored under its concrete type so SetHandle(uint) can reach it;
		/// ICameraSpecificOptionBool, which the holder implements without any SetHandle, does not
		/// carry that method.
		/// </summary>
		private DORVILIACameraSpecificOptionBool dorviliaLEDIndicator;

		/// <summary>
		/// The property exposes the concrete object through the interface, so callers can read and
		/// set the option but cannot give it a handle.
		/// </summary>
		public ICameraSpecificOptionBool QSILEDIndicator
		{
			get { return this.dorviliaLEDIndicator;  }
		}

		private DORVILIACameraSpecificOptionBool dorviliaSound;

		public ICameraSpecificOptionBool DORVILIASound
		{
			get { return this.dorviliaSound;  }
		}

		/// <summary>
		/// The option types with their own value type share the generic
		/// DORVILIACameraSpecificOption, parameterised by that value type.
		/// </summary>
		private DORVILIACameraSpecificOption<DORVILIA_FanMode> dorviliaFanMode;

		public ICameraSpecificOption<DORVILIA_FanMode> DORVILIAFanMode
		{
			get { return this.dorviliaFanMode;  }
		}

		private DORVILIACameraSpecificOption<DORVILIA_GainMode> dorviliaGainMode;

		public ICameraSpecificOption<DORVILIA_GainMode> DORVILIAGainMode
		{
			get { return this.dorviliaGainMode;  }
		}

		private DORVILIACameraSpecificOption<DORVILIA_ShutterPriority> dorviliaShutterPriority;

		public ICameraSpecificOption<DORVILIA_ShutterPriority> DORVILIAShutterPriority
		{
			get { return this.dorviliaShutterPriority;  }
		}

		private DORVILIACameraSpecificOption<DORVILIA_AntiBloom> dorviliaAntiBloom;

		public ICameraSpecificOption<DORVILIA_AntiBloom> DORVILIAAntiBloom
		{
			get { return this.dorviliaAntiBloom;  }
		}

		private DORVILIACameraSpecificOption<DORVILIA_PreExposureFlush> dorviliaPreExposureFlush;

		public ICameraSpecificOption<DORVILIA_PreExposureFlush> DORVILIAPreExposureFlush
		{
			get { return this.dorviliaPreExposureFlush;  }
		}

		private DORVILIACameraSpecificOption<DORVILIA_ReadoutSpeed> dorviliaReadoutSpeed;

		public ICameraSpecificOption<DORVILIA_ReadoutSpeed> DORVILIAReadoutSpeed
		{
			get { return this.dorviliaReadoutSpeed;  }
		}

		private DORVILIACameraSpecificOptionBool dorviliaEnablePixelMasking;

		public ICameraSpecificOptionBool DORVILIAEnablePixelMasking
		{
			get { return this.dorviliaEnablePixelMasking;  }
		}

		/// <summary>
		/// Unlike the other generic options, the value type of the pixel masks is
		/// DORVILIAPixelMasks rather than one of the DORVILIA_ types.
		/// </summary>
		private DORVILIACameraSpecificOption<DORVILIAPixelMasks> dorviliaPixelMasks;

		public ICameraSpecificOption<DORVILIAPixelMasks> DORVILIAPixelMasks
		{
			get { return this.dorviliaPixelMasks;  }
		}

		/// <summary>
		/// These placeholder properties have private setters and are assigned only in the
		/// constructor, so each slot keeps one placeholder object for the lifetime of this
		/// instance.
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

		/// <summary>
		/// CustomGain and CustomOffset are range placeholders, separate from the nullable Gain and
		/// Offset properties further down.
		/// </summary>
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
		/// Returns SmartHandler.Empty on every read instead of a stored object, so readers should
		/// not count on getting the same instance twice.
		/// </summary>
		public ISmartHandler<System.Nullable<ushort>> Gain
		{
			get { return SmartHandler.Empty<System.Nullable<ushort>> (); }
		}
		public ISmartHandler<System.Nullable<ushort>> Offset
		{
			get { return SmartHandler.Empty<System.Nullable<ushort>> (); }
		}
		/// <summary>
		/// All four debug IO lines read the same static CameraSpecificOptionsDebugIOLineEmpty.Empty
		/// property.
		/// </summary>
		public ICameraSpecificOptionsDebugIOLine DebugIOLine0 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

		public ICameraSpecificOptionsDebugIOLine DebugIOLine1 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

		public ICameraSpecificOptionsDebugIOLine DebugIOLine2 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

		public ICameraSpecificOptionsDebugIOLine DebugIOLine3 { get { return CameraSpecificOptionsDebugIOLineEmpty.Empty; } }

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

		/// <summary>
		/// Writes through this handler only change ixsalinHorizonAddPadding; this class does not
		/// connect the handler to the dll.
		/// </summary>
		public ISetableSmartHandler<bool> AddPadding { get { return this.ixsalinHorizonAddPadding; } }

		/// <summary>
		/// Sending values does nothing for this camera; DORVILIA options write through as soon as they
		/// change.
		/// </summary>
		public ISmartAction SendValues { get { return SmartAction.Empty; } }
		/// <summary>
		/// The E2V slots from here down are range, bool and generic placeholders created in the
		/// constructor.
		/// </summary>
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

		/// <summary>
		/// E2VDAC0 through E2VDAC7 are eight separate range placeholders, each its own object.
		/// </summary>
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

		/// <summary>
		/// E2VOverride and the three override ranges below it are also placeholders, so HasOption
		/// stays false for each of them.
		/// </summary>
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
	}
}

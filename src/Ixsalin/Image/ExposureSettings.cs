/*
 * Binds exposure options to a camera. ExposureSettingsDetails is a standalone holder for the same
 * values, while ExposureSettings forwards most of them to the camera and its camera-specific
 * options and keeps a few of its own. Exposure seconds come from one of three fixed step lists
 * built once in the static constructor; two long-exposure flags choose the list, and changing
 * either flag swaps the list held by exposureSecs. Listeners keep the seconds value and the
 * camera's exposure time in step both ways, and mirror horizontal binning onto vertical.
 */
using System;
using Ixsalin.Core;

using System.Reflection;

namespace Ixsalin.Image
{
	/// <summary>
	/// Plain holder for exposure choices with no camera behind it; SetFrom copies the listed values
	/// one by one from another details object into these handlers and ranges.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ExposureSettingsDetails : IExposureSettingsDetails
	{
		/// <summary>
		/// Allow long exposures.
		/// </summary>
		public static bool AllowLongExposureDefault = true;

		/// <summary>
		/// Allow very long exposures.
		/// </summary>
		public static bool UseExtraLongExposureDefault = true;

		/// <summary>
		/// This constructor and the ExposureSettings constructor both read the static defaults, so
		/// changing them affects only instances created afterwards.
		/// </summary>
		public ExposureSettingsDetails()
		{
			ExposureSecs = SmartRangeDouble.CreateLinear(0.001, 3600, 1, 0.1);
			Binning = SmartRangeInt.CreateLinear(0, 8, 1, 1);
			Preset = new SmartHandler<CameraSpecificOptionsGOPresetMode>(CameraSpecificOptionsGOPresetMode.Low);
			Gain = SmartRangeInt.CreateLinear(0, UInt16.MaxValue, 0, 1);
			Offset = SmartRangeInt.CreateLinear(0, UInt16.MaxValue, 0, 1);
			Preview = new SmartHandler<bool>(false);
			DarkMode = new SmartHandler<bool>(false);
			CDC = new SmartHandler<bool>(false);
			PadData = new SmartHandler<bool>(true);
			EvenIllumination = new SmartHandler<bool>(false);
			AllowLongExposure = new SmartHandler<bool>(AllowLongExposureDefault);
			UseExtraLongExposure = new SmartHandler<bool>(UseExtraLongExposureDefault);

			SonyIMXA3V3SupplyMode = new SmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode>(Image.CameraSpecificOptionsSonyIMXA3V3SupplyMode.AlwaysHigh);
			SonyIMXA3V3StartExposureDelay = SmartRangeInt.CreateLinear(1, UInt16.MaxValue, 10, 1);
			SonyIMXA3V3EndExposureDelay = SmartRangeInt.CreateLinear(1, UInt16.MaxValue, 10, 1);
			ADCSelect = new SmartHandler<CameraSpecificOptionsE2VADCSelect>(Image.CameraSpecificOptionsE2VADCSelect.ADC1);
		}

		public void SetFrom(IExposureSettingsDetails details)
		{
			ExposureSecs.Value.Value = details.ExposureSecs.Value.Value;
			Binning.Value.Value = details.Binning.Value.Value;
			Preset.Value = details.Preset.Value;
			Gain.Value.Value = details.Gain.Value.Value;
			Offset.Value.Value = details.Offset.Value.Value;
			Preview.Value = details.Preview.Value;
			DarkMode.Value = details.DarkMode.Value;
			CDC.Value = details.CDC.Value;
			PadData.Value = details.PadData.Value;
			EvenIllumination.Value = details.EvenIllumination.Value;
			AllowLongExposure.Value = details.AllowLongExposure.Value;
			UseExtraLongExposure.Value = details.UseExtraLongExposure.Value;
			ADCSelect.Value = details.ADCSelect.Value;
		}

		public ISmartRangeDouble ExposureSecs
		{
			get;
			private set;
		}

		public ISmartRangeInt Binning
		{
			get;
			private set;
		}

		public ISetableSmartHandler<CameraSpecificOptionsGOPresetMode> Preset
		{
			get;
			private set;
		}

		public ISmartRangeInt Gain
		{
			get;
			private set;
		}

		public ISmartRangeInt Offset
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> Preview
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> DarkMode
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> CDC
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> PadData
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> EvenIllumination
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> AllowLongExposure
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> UseExtraLongExposure
		{
			get;
			private set;
		}

		public ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
		{
			get;
			private set;
		}

		public ISmartRangeInt SonyIMXA3V3StartExposureDelay
		{
			get;
			private set;
		}

		public ISmartRangeInt SonyIMXA3V3EndExposureDelay
		{
			get;
			private set;
		}

		public ISetableSmartHandler<CameraSpecificOptionsE2VADCSelect> ADCSelect
		{
			get;
			private set;
		}
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ExposureSettings : BaseListener, IExposureSettings, IExposureSettingsDetails
	{
		/// <summary>
		/// Shared step lists in seconds, each extending the one before: ExposureValues runs to 120,
		/// LongExposureValues to 600 and ExtraLongExposureValues to 3600.
		/// </summary>
		private static IArray<double> ExposureValues;
		private static IArray<double> LongExposureValues;
		private static IArray<double> ExtraLongExposureValues;
		private static IArray<double> BinningValues;

		static ExposureSettings()
		{
			BinningValues = new RawArray<double>(new double[] { 1, 2, 4, 8 });

			// The fixed short steps are 1 ms, 5 ms, 10 ms, 50 ms, 100 ms and 500 ms, then 1 s.
			var temp = new SimpleArray<double>();
			temp.Add(1.0 / 1000, add: true);
			temp.Add(5.0 / 1000, add: true);
			temp.Add(10.0 / 1000, add: true);
			temp.Add(50.0 / 1000, add: true);
			temp.Add(100.0 / 1000, add: true);
			temp.Add(500.0 / 1000, add: true);
			temp.Add(1.0, add: true);
			// dbl carries across every loop below, including those for the longer lists, so each
			// loop continues from where the previous one stopped.
			double dbl = 1f;
			// Eighteen half-second steps: 1.5, 2.0 and so on up to 10.0.
			for (int i = 0; i < 18; i++)
			{
				dbl = dbl + 0.5;
				temp.Add(dbl, add: true);
			}
			// Ten one-second steps, 11 to 20.
			for (int i = 0; i < 10; i++)
			{
				dbl++;
				temp.Add(dbl, add: true);
			}
			// Six five-second steps, 25 to 50; the float literal widens to double, and
			// whole-number steps stay exact.
			for (int i = 0; i < 6; i++)
			{
				dbl = dbl + 5.0f;
				temp.Add(dbl, add: true);
			}
			// Seven ten-second steps, 60 to 120, closing the short list at 48 entries.
			for (int i = 0; i < 7; i++)
			{
				dbl = dbl + 10.0f;
				temp.Add(dbl, add: true);
			}
			ExposureValues = temp;

			var temp2 = new SimpleArray<double>();
			// All 48 short values come first, so the long list begins with them.
			foreach (var t in temp)
				temp2.Add(t, true);
			// Nine 20-second steps (140 to 300), then ten 30-second steps (330 to 600), giving 67
			// entries.
			for (int i = 0; i < 9; i++)
			{
				dbl = dbl + 20.0f;
				temp2.Add(dbl, add: true);
			}
			for (int i = 0; i < 10; i++)
			{
				dbl = dbl + 30.0f;
				temp2.Add(dbl, add: true);
			}
			LongExposureValues = temp2;
			var temp3 = new SimpleArray<double>();
			foreach (var t in temp2)
				temp3.Add(t, true);
			// Fifty 60-second steps, 660 to 3600, giving 117 entries.
			for (int i = 0; i < 50; i++)
			{
				dbl = dbl + 60.0f;
				temp3.Add(dbl, add: true);
			}
			ExtraLongExposureValues = temp3;
		}

		private ICamera2 camera;
		private ICameraSpecificOptions cameraSpecificOptions;
		/// <summary>
		/// The range exposed as ExposureSecs; it holds whichever list CreateExposureTimes picks,
		/// and only the list inside it changes.
		/// </summary>
		private SmartRangeDoubleHolder exposureSecs;
		private ISmartRangeDouble shortExposures;
		private ISmartRangeDouble longExposures;
		private ISmartRangeDouble extraLongExposures;

		public ExposureSettings(ICamera2 camera)
		{
			this.camera = camera;
			this.cameraSpecificOptions = camera.CameraSpecificOptions;

			HasCamera = camera.Connection.IsConnected;

			// The flags must exist before CreateExposureTimes runs below, because it reads them to
			// pick the starting list.
			this.AllowLongExposure = new SmartHandler<bool>(ExposureSettingsDetails.AllowLongExposureDefault);
			this.UseExtraLongExposure = new SmartHandler<bool>(ExposureSettingsDetails.UseExtraLongExposureDefault);

			// All three ranges are built up front, so changing a flag only switches between
			// existing objects.
			shortExposures = SmartRangeDouble.CreateList(ExposureValues.CreateArray());
			longExposures = SmartRangeDouble.CreateList(LongExposureValues.CreateArray());
			extraLongExposures = SmartRangeDouble.CreateList(ExtraLongExposureValues.CreateArray());
			this.exposureSecs = new SmartRangeDoubleHolder(CreateExposureTimes());

			// This listener and the next form a pair: a change on either side writes the other, so
			// the seconds range and the camera's exposure time stay in step whichever one a caller
			// sets.
			AddListen(exposureSecs.Value, () =>
			{
				camera.ExposureTime.Value.Value = TimeSpan.FromSeconds(exposureSecs.Value.Value);
			});

			AddListen(camera.ExposureTime.Value, () =>
			{
				exposureSecs.Value.Value = camera.ExposureTime.Value.Value.TotalSeconds;
			});

			// Either flag changing re-runs the selection; for example, turning AllowLongExposure
			// on with UseExtraLongExposure off switches to the 67-entry list ending at 600 s.
			AddListen(this.AllowLongExposure, AssertExposureTimes);
			AddListen(this.UseExtraLongExposure, AssertExposureTimes);

			// Binning is the camera's horizontal range; the listener below copies each change to
			// the vertical one, so setting Binning to 4 gives 4x4.
			this.Binning = camera.XBin;
			AddListen(camera.XBin.Value, () =>
			{
				camera.YBin.Value.Value = camera.XBin.Value.Value;
			});
		}

		public void SetFrom(IExposureSettingsDetails details)
		{
			// The long-exposure flags come before ExposureSecs, so the value is written once the
			// preset's list applies.
			AllowLongExposure.Value = details.AllowLongExposure.Value;
			UseExtraLongExposure.Value = details.UseExtraLongExposure.Value;
			ExposureSecs.Value.Value = details.ExposureSecs.Value.Value;
			Binning.Value.Value = details.Binning.Value.Value;
			Preset.Value = details.Preset.Value;
			Gain.Value.Value = details.Gain.Value.Value;
			Offset.Value.Value = details.Offset.Value.Value;
			Preview.Value = details.Preview.Value;
			DarkMode.Value = details.DarkMode.Value;
			CDC.Value = details.CDC.Value;
			PadData.Value = details.PadData.Value;
			EvenIllumination.Value = details.EvenIllumination.Value;
			ADCSelect.Value = details.ADCSelect.Value;
		}


		/// <summary>
		/// Replaces the list inside exposureSecs in place, so code holding ExposureSecs sees the
		/// new choices without reading the property again.
		/// </summary>
		private void AssertExposureTimes()
		{
			exposureSecs.SetFrom(CreateExposureTimes());
		}

		/// <summary>
		/// With AllowLongExposure off this returns the short list whatever UseExtraLongExposure
		/// says; with it on, UseExtraLongExposure picks between the 600 s and 3600 s lists.
		/// </summary>
		private ISmartRangeDouble CreateExposureTimes()
		{
			if (this.AllowLongExposure.Value == false)
				return shortExposures;
			else if (this.UseExtraLongExposure.Value == false)
				return longExposures;
			else
				return extraLongExposures;
		}

		public ISmartHandler<bool> HasCamera
		{
			get;
			private set;
		}

		public ISmartRangeDouble ExposureSecs
		{
			get { return exposureSecs; }
		}

		public ISmartRangeInt Binning
		{
			get;
			private set;
		}

		/// <summary>
		/// Each Has member below reports whether the camera offers an option, and the matching
		/// value member forwards straight to the camera or its camera-specific options, so writes
		/// go to the camera.
		/// </summary>
		public ISmartHandler<bool> HasPreset
		{
			get { return cameraSpecificOptions.GOPresetMode.HasOption; }
		}

		public ISetableSmartHandler<CameraSpecificOptionsGOPresetMode> Preset
		{
			get { return cameraSpecificOptions.GOPresetMode.Value; }
		}

		public ISmartHandler<bool> HasGain
		{
			get { return cameraSpecificOptions.CustomGain.HasOption; }
		}

		public ISmartRangeInt Gain
		{
			get { return cameraSpecificOptions.CustomGain.Value; }
		}

		public ISmartHandler<bool> HasOffset
		{
			get { return cameraSpecificOptions.CustomOffset.HasOption; }
		}

		public ISmartRangeInt Offset
		{
			get { return cameraSpecificOptions.CustomOffset.Value; }
		}

		public ISmartHandler<bool> HasPreview
		{
			get { return camera.PreviewModeControl.HasPreview; }
		}

		public ISetableSmartHandler<bool> Preview
		{
			get { return camera.PreviewModeControl.Preview; }
		}

		public ISmartHandler<bool> HasDarkMode
		{
			get { return camera.DarkModeControl.CanControl; }
		}

		public ISetableSmartHandler<bool> DarkMode
		{
			get { return camera.DarkModeControl.DarkMode; }
		}

		public ISmartHandler<bool> HasCDC
		{
			get { return camera.ColumnRepair.HasColumnRepair; }
		}

		public ISetableSmartHandler<bool> CDC
		{
			get { return camera.ColumnRepair.FixColumns; }
		}

		public ISmartHandler<bool> HasPadData
		{
			get { return camera.CameraSpecificOptions.PadData.HasOption; }
		}

		public ISetableSmartHandler<bool> PadData
		{
			get { return camera.CameraSpecificOptions.PadData.Value; }
		}

		public ISmartHandler<bool> HasEvenIllumination
		{
			get { return camera.CameraSpecificOptions.EvenIllumination.HasOption; }
		}

		public ISetableSmartHandler<bool> EvenIllumination
		{
			get { return camera.CameraSpecificOptions.EvenIllumination.Value; }
		}

		public ISmartHandler<bool> HasExposureSpeed
		{
			get { return camera.CameraSpecificOptions.ExposureSpeed.HasOption; }
		}

		public ISetableSmartHandler<CameraSpecificOptionsExposureSpeed> ExposureSpeed
		{
			get { return camera.CameraSpecificOptions.ExposureSpeed.Value; }
		}

		public ISmartHandler<bool> HasBitSendMode
		{
			get { return camera.CameraSpecificOptions.BitSendMode.HasOption; }
		}

		public ISetableSmartHandler<CameraSpecificOptionsBitSendMode> BitSendMode
		{
			get { return camera.CameraSpecificOptions.BitSendMode.Value; }
		}

		public ISmartHandler<bool> HasADCSelect
		{
			get { return camera.CameraSpecificOptions.E2VADCSelect.HasOption; }
		}

		public ISetableSmartHandler<CameraSpecificOptionsE2VADCSelect> ADCSelect
		{
			get { return camera.CameraSpecificOptions.E2VADCSelect.Value; }
		}

		/// <summary>
		/// Unlike the camera-backed members, these two flags belong to this object and only steer
		/// which exposure list is used.
		/// </summary>
		public ISetableSmartHandler<bool> AllowLongExposure
		{
			get;
			private set;
		}

		public ISetableSmartHandler<bool> UseExtraLongExposure
		{
			get;
			private set;
		}

		public ISmartHandler<bool> HasSonyIMXA3V3SupplyMode
		{
			get { return cameraSpecificOptions.SonyIMXA3V3SupplyMode.HasOption; }
		}

		public ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode
		{
			get { return cameraSpecificOptions.SonyIMXA3V3SupplyMode.Value; }
		}

		public ISmartHandler<bool> HasSonyIMXA3V3StartExposureDelay
		{
			get { return cameraSpecificOptions.SonyIMXA3V3StartExposureDelay.HasOption; }
		}

		public ISmartRangeInt SonyIMXA3V3StartExposureDelay
		{
			get { return cameraSpecificOptions.SonyIMXA3V3StartExposureDelay.Value; }
		}

		public ISmartHandler<bool> HasSonyIMXA3V3EndExposureDelay
		{
			get { return cameraSpecificOptions.SonyIMXA3V3EndExposureDelay.HasOption; }
		}

		public ISmartRangeInt SonyIMXA3V3EndExposureDelay
		{
			get { return cameraSpecificOptions.SonyIMXA3V3EndExposureDelay.Value; }
		}
	}
}

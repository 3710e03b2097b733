/*
 * Keeps a full set of exposure settings as observable handlers and ranges, plus extension helpers
 * that set both binning axes or a subframe in one call. An instance starts from fixed defaults.
 * The copy constructor and SetFrom then pull every value from another IExposureParams2, reading
 * each source handler's current value and setting it on the local one. Gain and Offset are exposed
 * only as read-only handlers, so through this class they change only via SetFrom.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IExposureParams2Extender
	{

		public static void SetBinning(this IExposureParams2 exposureParams, int value)
		{
			// Both axes get the same value, giving square binning such as 2x2.
			exposureParams.XBin.Value.Value = value;
			exposureParams.YBin.Value.Value = value;
		}

		public static void SetSubFrame(this IExposureParams2 exposureParams, int x, int y, int width, int height)
		{
			ISubframeExtender.Set(exposureParams.Subframe, x, y, width, height);
		}

	}

	public class ExposureParams2 : IExposureParams2
	{
		private SmartHandler<ushort?> gain;
		private SmartHandler<ushort?> offset;
		private SmartHandler<ushort?> filter;
		private SmartHandler<double?> setTemp;
		private SmartHandler<double?> ccdTemp;

		public ExposureParams2()
		{
			ExposureTime = SmartRangeTimeSpan.CreateLinear(TimeSpan.FromMilliseconds(1), TimeSpan.MaxValue, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
			

			this.BinningMode = new SmartHandler<BinningMode>(Image.BinningMode.Normal);
			XBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);
			YBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);
			this.Subframe = new Subframe();
			ColourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
			// Gain, offset, filter and both temperatures start as null until copied from another
			// instance.
			gain = new SmartHandler<ushort?>((ushort?)null);
			offset = new SmartHandler<ushort?>((ushort?)null);
			filter = new SmartHandler<ushort?>((ushort?)null);
			setTemp = new SmartHandler<double?>((double?)null);
			ccdTemp = new SmartHandler<double?>((double?)null);
		}

		public ExposureParams2(IExposureParams2 exposureParams)
			: this()
		{
			// A null source leaves the defaults in place; SetFrom itself dereferences its argument
			// and would throw on null.
			if (exposureParams != null)
				SetFrom(exposureParams);
		}

		public void SetFrom(IExposureParams2 exposureParams)
		{
			ExposureTime.Value.SetValue(exposureParams.ExposureTime.Value);
			this.BinningMode.SetValue(exposureParams.BinningMode.Value);
			XBin.Value.SetValue(exposureParams.XBin.Value.Value);
			YBin.Value.SetValue(exposureParams.YBin.Value.Value);
			// The subframe is copied through its own Set rather than replaced, so the ISubframe
			// object handed out earlier is still the one in use.
			this.Subframe.Set(exposureParams.Subframe);
			ColourMode.SetValue(exposureParams.ColourMode.Value);
			gain.SetValue(exposureParams.Gain.Value);
			offset.SetValue(exposureParams.Offset.Value);
			filter.SetValue(exposureParams.Filter.Value);
			setTemp.SetValue(exposureParams.SetTemp.Value);
			ccdTemp.SetValue(exposureParams.CCDTemp.Value);
		}

		public ISmartRangeTimeSpan ExposureTime { get; private set; }

		public ISetableSmartHandler<BinningMode> BinningMode { get; private set; }

		public ISmartRangeInt XBin { get; private set; }

		public ISmartRangeInt YBin { get; private set; }

		public ISubframe Subframe { get; private set; }

		public ISetableSmartHandler<CameraColourMode> ColourMode { get; private set; }

		public ISmartHandler<ushort?> Gain
		{
			get { return gain; }
		}

		public ISmartHandler<ushort?> Offset
		{
			get { return offset; }
		}

		public ISetableSmartHandler<ushort?> Filter
		{
			get { return filter; }
		}

		public ISetableSmartHandler<double?> SetTemp
		{
			get { return setTemp; }
		}

		public ISetableSmartHandler<double?> CCDTemp
		{
			get { return ccdTemp; }
		}
	}
}

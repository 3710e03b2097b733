/*
 * Holds an exposure time and separate horizontal and vertical binning, defaulting to one second at
 * 1x1. SetFrom and SetBin overwrite fields without notifying anyone, while SetExposureTime,
 * SetXBin and SetYBin take an optional handler and sender to notify.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class ExposureParams : IExposureParams
	{
		private TimeSpan time;
		private int xBin;
		private int yBin;

		public ExposureParams()
		{
			time = TimeSpan.FromSeconds(1);
			xBin = 1;
			yBin = 1;
		}

		public ExposureParams(TimeSpan exposureTime, int binning)
		{
			time = exposureTime;
			xBin = binning;
			yBin = binning;
		}

		public void SetFrom(IExposureParams value)
		{
			time = value.ExposureTime;
			xBin = value.XBin;
			yBin = value.YBin;
		}

		public bool SetExposureTime(TimeSpan time, EventHandler handler = null, object sender = null)
		{
			// An unchanged time returns false without firing the handler, so callers can use the
			// result to tell whether anything changed.
			if (this.time == time)
				return false;
			this.time = time;
			Tools.FireHandler(handler, sender);
			return true;
		}

		public void SetBin(int bin)
		{
			xBin = bin;
			yBin = bin;
		}

		public bool SetXBin(int xBin, EventHandler handler = null, object sender = null)
		{
			return Tools.UpdateStruct(ref this.xBin, xBin, handler, sender);
		}

		public bool SetYBin(int yBin, EventHandler handler = null, object sender = null)
		{
			return Tools.UpdateStruct(ref this.yBin, yBin, handler, sender);
		}

		public TimeSpan ExposureTime
		{
			get { return time; }
		}


		public int XBin
		{
			get { return xBin; }
		}

		public int YBin
		{
			get { return yBin; }
		}
	}
}

/*
 * Tracks the FWHM of successive images as two series, one against accumulated exposure time and
 * one against image number, both built with a limit of 30. It also keeps the latest and the
 * largest values seen. Every change fires the update event.
 */
using System.Linq;
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
	public class FWHMMonitor: BaseSimpleUpdatable, IFWHMMonitor
	{
		#region constructors

		public FWHMMonitor()
		{
			timeSet = new LimitedDataSet(30);
			nmrImageSet = new LimitedDataSet(30);
			maxFWHM = 0;
		}

		#endregion

		#region public

		public void Reset()
		{
			timeSet.Reset();
			nmrImageSet.Reset();
			current = null;
			count = 0;
			maxFWHM = 0;
			FireUpdated();
		}

		public void CopyFrom(IFWHMMonitor monitor)
		{
			Reset();
			timeSet.CopyFrom(monitor.TimeSet);
			nmrImageSet.CopyFrom(monitor.NmrImageSet);

			count = timeSet.Data.Count;
			maxFWHM = monitor.MaxFWHM;
			if (monitor.HasFWHM)
			{
				current = monitor.FWHM;
			}
			else
			{
				current = null;
			}
		
		    
		    this.FireUpdated();
		}

		public void Update(IImagePlus image)
		{
			Update(image.Image.Details.ExposureTime, image.FWHM);
		}

		public void Update(TimeSpan exposureTime, double fwhm)
		{
			current = fwhm;
			// The first sample goes in at 0 on both series. Each later sample is placed after the
			// last time point by its exposure, and at the next image number. For example, three 5
			// s exposures give times 0, 5, 10 and numbers 0, 1, 2.
			if (timeSet.Data.Count == 0)
			{
				timeSet.AddData(0, fwhm);
				nmrImageSet.AddData(0, fwhm);
			}
			else
			{
				count++;
				timeSet.AddData(timeSet.Data.Last().X + exposureTime.TotalSeconds, fwhm);
				nmrImageSet.AddData(count, fwhm);
			}
			if (fwhm > maxFWHM)
			{
				maxFWHM = fwhm;
			}
			
			this.FireUpdated();
		} 

		#endregion

		#region IFWHMMonitor impl

		public IDataSet TimeSet => timeSet;

		public IDataSet NmrImageSet => nmrImageSet;

		public double MaxFWHM => maxFWHM;

		public bool HasFWHM => current.HasValue;

		public double FWHM
		{
			get
			{
				if (!current.HasValue)
				{
					return 0;
				}
				return current.Value;
			}}

		#endregion

		#region privs

		private LimitedDataSet timeSet;
		private LimitedDataSet nmrImageSet;
		private double maxFWHM;
		private double? current;
		private int count;

		#endregion
	}
}

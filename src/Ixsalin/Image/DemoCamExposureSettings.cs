/*
 * Exposes the demo camera's exposure time handler and its X binning handler as the two exposure
 * settings.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DemoCamExposureSettings : IDemoCamExposureSettings
    {
        public DemoCamExposureSettings(IDemoCam2 demoCam)
        {
            this.ExposureTime = demoCam.ExposureTime;
            // Only the X binning is used for Binning.
            this.Binning = demoCam.XBin;
        }

        #region IExposureSettings Members

        public ISmartRangeTimeSpan ExposureTime
        {
            get;
            private set;
        }

        public ISmartRangeInt Binning
        {
            get;
            private set;
        }

        #endregion
    }
}

/*
 * Builds a settings editor that shows the demo camera's exposure time and binning as read-only
 * items: both are added and then given enable functions that always return false.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class DemoCamExposureSettingsVM : SettingsEditor
    {
        public DemoCamExposureSettingsVM(IDemoCamExposureSettings settings)
            : base(settings, false)
        {
            string exposureTime = Ixsalin.Core.Tools.GetPropertyName<ISmartRangeTimeSpan>(
                ()=>settings.ExposureTime);

            string binning = Ixsalin.Core.Tools.GetPropertyName<ISmartRangeInt>(
                ()=>settings.Binning);

            //Add capture items to the list.
            AddSmartRangeTimeSpanItem(exposureTime, exposureTime, settings.ExposureTime);
            // Binning gets a fixed label, while the exposure time is labelled with its property
            // name.
            AddSmartRangeIntItem(binning, "Binning", settings.Binning);

            SetEnabledFunction(exposureTime, () => false);
            SetEnabledFunction(binning, () => false);
        }
    }
}

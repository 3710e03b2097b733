using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Holds settings for the histogram
    /// </summary>
    public class HistogramSettings : IHistogramSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HistogramSettings()
        {
            // Both axes start as logarithmic, the same values that ResetToFactorySettings
            // restores.
            XAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
            YAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
        }

        /// <summary>
        /// Sets to defaults
        /// </summary>
        public void ResetToFactorySettings()
        {
            XAxisType.Value = HistogramAxisType.Log;
            YAxisType.Value = HistogramAxisType.Log;
        }

        #region properties

        /// <summary>
        /// Gets and sets the type of the x axis
        /// </summary>
        public ISetableSmartHandler<HistogramAxisType> XAxisType { get; private set; }

        /// <summary>
        /// Gets and sets the type of the y axis
        /// </summary>
        public ISetableSmartHandler<HistogramAxisType> YAxisType { get; private set; }

        #endregion
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Saturation filter details container
    /// </summary>
    public class SaturationFilterDetails : ISaturationFilterDetails    
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaturationFilterDetails"/> class.
        /// </summary>
        public SaturationFilterDetails()
        {
            // Both values start at 0 until set from a filter or from other details.
            this.Saturation = 0;
            this.Brightness = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaturationFilterDetails"/> class.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public SaturationFilterDetails(ISaturationFilter filter)
        {
            this.SetFrom(filter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaturationFilterDetails"/> class.
        /// </summary>
        /// <param name="details">The details.</param>
        public SaturationFilterDetails(ISaturationFilterDetails details)
        {
            this.SetFrom(details);
        }

        /// <summary>
        /// Sets from.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public void SetFrom(ISaturationFilter filter)
        {
            // Reads the current values of the filter's range settings once; later changes to the
            // filter are not followed.
            this.Saturation = filter.Saturation.Value.Value;
            this.Brightness = filter.Brightness.Value.Value;
        }

        /// <summary>
        /// Sets from.
        /// </summary>
        /// <param name="details">The details.</param>
        public void SetFrom(ISaturationFilterDetails details)
        {
            this.Saturation = details.Saturation;
            this.Brightness = details.Brightness;
        }

        /// <summary>
        /// Gets the saturation.
        /// </summary>
        public int Saturation { get; private set; }

        /// <summary>
        /// Gets the brightness.
        /// </summary>
        public int Brightness { get; private set; }
    }
}

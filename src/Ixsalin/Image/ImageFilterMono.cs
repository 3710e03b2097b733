using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// Filter for mono images.
    /// </summary>
    public class ImageFilterMono : IImageFilterMono
    {
        #region Variables
        private LookupTableStandard lookupTable;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilterMono()
        {
            lookupTable = new LookupTableStandard();
        }
        #endregion


        #region Filter
        /// <summary>
        /// Filters the given mono image using the provided pixel stretches.
        /// Places the filtered mono data into the given pixel list.
        /// </summary>
        public void FilterImage(IMonoImage toFilter, IPixelListEditor result, IImageFilterDetails filterDetails, int gap = 1)
        {
            // The table is rebuilt on every call, so changes to the stretcher take effect at once.
            // Gap sets the sampling step.
            lookupTable.Set(filterDetails.PixelStretcher);
            lookupTable.Apply(toFilter.Pixels, result, gap);
        }

        /// <summary>
        /// Filters the given mono image using the provided pixel stretches.
        /// Places the filtered mono data into the given byte pointer.
        /// </summary>
        public void FilterImage(IMonoImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1)
        {
            // Same rebuild as above. The bytes are written at the sampled resolution set by gap.
            lookupTable.Set(filterDetails.PixelStretcher);
            lookupTable.Apply(toFilter.Pixels, result, gap);
        }
        #endregion
    }
}

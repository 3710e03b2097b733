using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// Filters a colour image.
    /// </summary>
    public class ImageFilterColour : IImageFilterColour
    {
        #region Variables
        /// <summary>
        /// One table per channel, so each channel keeps its own offset and stretch.
        /// </summary>
        private LookupTableStandard redLookup, greenLookup, blueLookup;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilterColour()
        {
            redLookup = new LookupTableStandard();
            greenLookup = new LookupTableStandard();
            blueLookup = new LookupTableStandard();
        }
        #endregion


        #region Filter
        /// <summary>
        /// Filters the given colour image using the provided pixel stretches and colour balance details.
        /// Places the filtered colour data into the given result image.
        /// </summary>
        public void FilterImage(IColourImage toFilter, IColourImage result, IImageFilterDetails filterDetails)
        {
            var stretcher = filterDetails.PixelStretcher;

            var balanceDetails = filterDetails.ColourBalance;

            // The offset is rounded to the nearest integer and negated. The stretch is passed as
            // its reciprocal, so a stretch of 2 gives 0.5. A zero stretch gives infinity, since
            // double division does not throw.
            redLookup.SetAll(stretcher,
                          -Equation.ClosestInt(balanceDetails.RedOffset),
                          1d / balanceDetails.RedStretch);

            greenLookup.SetAll(stretcher,
                          -Equation.ClosestInt(balanceDetails.GreenOffset),
                          1d / balanceDetails.GreenStretch);

            blueLookup.SetAll(stretcher,
                          -Equation.ClosestInt(balanceDetails.BlueOffset),
                          1d / balanceDetails.BlueStretch);


            // Each channel is read from the source and written to the same channel of the result,
            // which must already be sized.
            redLookup.Apply(toFilter.RedPixels, result.RedPixels);
            greenLookup.Apply(toFilter.GreenPixels, result.GreenPixels);
            blueLookup.Apply(toFilter.BluePixels, result.BluePixels);
        }

        /// <summary>
        /// Filters the given colour image into display bytes, blue, green and red for each pixel,
        /// keeping every gap-th pixel.
        /// </summary>
        public void FilterImage(IColourImage toFilter, IBytePointer result, IImageFilterDetails filterDetails, int gap = 1)
        {
            var stretcher = filterDetails.PixelStretcher;
            var balanceDetails = filterDetails.ColourBalance;
            redLookup.SetAll(stretcher, -Equation.ClosestInt(balanceDetails.RedOffset), 1d / balanceDetails.RedStretch);
            greenLookup.SetAll(stretcher, -Equation.ClosestInt(balanceDetails.GreenOffset), 1d / balanceDetails.GreenStretch);
            blueLookup.SetAll(stretcher, -Equation.ClosestInt(balanceDetails.BlueOffset), 1d / balanceDetails.BlueStretch);
            blueLookup.Apply(toFilter.BluePixels, result, gap, 0, 3);
            greenLookup.Apply(toFilter.GreenPixels, result, gap, 1, 3);
            redLookup.Apply(toFilter.RedPixels, result, gap, 2, 3);
        }
        #endregion
    }
}

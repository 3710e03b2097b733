using System.Linq;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// Image filter details.
    /// </summary>
    public class ImageFilterDetails : IImageFilterDetails
    {
        #region Variables
        /// <summary>
        /// Private detail objects, exposed read-only through the properties below.
        /// </summary>
        private PixelStretcherInfo pixelStretcher;
        private ColourBalanceDetails colourBalance;
        private SaturationFilterDetails saturation;
        private ImageFilterDisplayInfo displayInfo;
        #endregion


        #region Properties
        /// <summary>
        /// Pixel stretch filter details.
        /// </summary>
        public IPixelStretcherInfo PixelStretcher
        {
            get { return pixelStretcher; }
        }


        /// <summary>
        /// Colour balance filter details.
        /// </summary>
        public IColourBalanceDetails ColourBalance
        {
            get { return colourBalance; }
        }


        /// <summary>
        /// Saturation filter details.
        /// </summary>
        public ISaturationFilterDetails Saturation 
        { 
            get { return saturation; }
        }


        /// <summary>
        /// Image filter display information.
        /// </summary>
        public IImageFilterDisplayInfo DisplayInfo
        {
            get { return displayInfo; }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilterDetails()
        {
            pixelStretcher = new PixelStretcherInfo();
            colourBalance = new ColourBalanceDetails();
            saturation = new SaturationFilterDetails();
            displayInfo = new ImageFilterDisplayInfo();
        }

        /// <summary>
        /// Explicit constructor.
        /// </summary>
        public ImageFilterDetails(IImageFilters filters)
        {
            // Builds new detail objects from the current settings of the given filters.
            pixelStretcher = new PixelStretcherInfo(filters.PixelStretcher);
            colourBalance = new ColourBalanceDetails(filters.ColourBalance);
            saturation = new SaturationFilterDetails(filters.Saturation);
            displayInfo = new ImageFilterDisplayInfo(filters.DisplayInfo);
        }
        #endregion


        #region SetFrom
        /// <summary>
        /// Sets these details from the given details.
        /// </summary>
        public void SetFrom(IImageFilterDetails details)
        {
            // Updates the existing objects in place, so references obtained from the properties
            // stay valid.
            pixelStretcher.SetFrom(details.PixelStretcher);
            colourBalance.SetFrom(details.ColourBalance);
            saturation.SetFrom(details.Saturation);
            displayInfo.SetFrom(details.DisplayInfo);
        }

        /// <summary>
        /// Sets these details from the given filters editor.
        /// </summary>
        public void SetFrom(IImageFiltersEditor editor)
        {
            pixelStretcher.SetFrom(editor.PixelStretcher);
            colourBalance.SetFrom(editor.ColourBalance);
            saturation.SetFrom(editor.Saturation);
            displayInfo.SetFrom(editor.DisplayInfo);
        }
        #endregion
    }


    /// <summary>
    /// Image filter settings.
    /// </summary>
    public class ImageFilters : IImageFiltersEditor, IImageFilters
    {
        #region Variables
        private PixelStretcher pixelStretcher;
        #endregion


        #region Properties
        /// <summary>
        /// Pixel stretch filter.
        /// </summary>
        public IPixelStretcherEditor PixelStretcher
        {
            get { return pixelStretcher; }
        }
        /// <summary>
        /// The explicit interface returns the same object as a read-only view.
        /// </summary>
        IPixelStretcher IImageFilters.PixelStretcher
        {
            get { return pixelStretcher; }
        }


        /// <summary>
        /// Colour balance  filter.
        /// </summary>
        public IColourBalance ColourBalance { get; private set; }


        /// <summary>
        /// Saturation filter.
        /// </summary>
        public ISaturationFilter Saturation { get; private set; }


        /// <summary>
        /// Image filter display information.
        /// </summary>
        public IImageFilterDisplayInfo DisplayInfo { get; private set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilters(ISmartFireAndForget<IPreFilteredImage> latestImage)
        {
            pixelStretcher = new PixelStretcher();
            // Colour balance is given the latest image source.
            ColourBalance = new ColourBalance(latestImage);
            Saturation = new SaturationFilter();
            DisplayInfo = new ImageFilterDisplayInfo();
        }
        #endregion
    }


    /// <summary>
    /// Image filter display information.
    /// </summary>
    public class ImageFilterDisplayInfo : BaseDetails, IImageFilterDisplayInfo
    {
        #region Properties
        /// <summary>
        /// Should the filter use the display information to scale its output?
        /// </summary>
        public ISetableSmartHandler<bool> UseDisplayInfo { get; private set; }


        /// <summary>
        /// The size of the end display.
        /// </summary>
        public ISetableSmartHandler<IxsalinSize> DisplaySize { get; private set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilterDisplayInfo()
        {
            // Each detail is registered under its property's own name, so renaming the property
            // keeps the key in step.
            UseDisplayInfo = this.AddDetail<bool>(Tools.GetPropertyName(() => UseDisplayInfo));
            DisplaySize = this.AddDetail<IxsalinSize>(Tools.GetPropertyName(() => DisplaySize));
        }

        /// <summary>
        /// Explicit constructor.
        /// </summary>
        public ImageFilterDisplayInfo(IImageFilterDisplayInfo info)
            : this()
        {
            // SetFrom runs after this(), so both details already exist.
            SetFrom(info);
        }
        #endregion
    }
}

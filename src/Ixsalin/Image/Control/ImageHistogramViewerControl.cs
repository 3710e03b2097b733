using Ixsalin.Core;

namespace Ixsalin.Image.Control
{
    /// <summary>
    /// Follows the filter's image to tell whether it is colour; Offset and Stretch hold the colour
    /// balance ranges of the channel that Mode selects.
    /// </summary>
    public class ImageHistogramViewerControl : BaseListener, IImageHistogramViewerControl
    {
        public ImageHistogramViewerControl(IImageFilter imageFilter)
        {
            this.imageFilter = imageFilter;
            Mode = new SmartHandler<ImageHistogramViewerMode>(ImageHistogramViewerMode.BlackWhite);
            HasColourImage = hasColourImage = new SmartHandler<bool>(false);
            Offset = offset = new SmartRangeDoubleHolder();
            Stretch = stretch = new SmartRangeDoubleHolder();
            AddListen(imageFilter.PreFilter, OnImageChanged, true);
            AddListen(Mode, OnModeChanged, true);
        }

        private void OnImageChanged()
        {
            hasColourImage.Value = imageFilter.HasColourPreImage();
        }

        private void OnModeChanged()
        {
            var balance = imageFilter.Filters.ColourBalance;
            switch (Mode.Value)
            {
                case ImageHistogramViewerMode.Red:
                    offset.SetFrom(balance.RedOffset);
                    stretch.SetFrom(balance.RedStretch);
                    break;
                case ImageHistogramViewerMode.Green:
                    offset.SetFrom(balance.GreenOffset);
                    stretch.SetFrom(balance.GreenStretch);
                    break;
                case ImageHistogramViewerMode.Blue:
                    offset.SetFrom(balance.BlueOffset);
                    stretch.SetFrom(balance.BlueStretch);
                    break;
                default:
                    offset.Clear();
                    stretch.Clear();
                    break;
            }
        }

        public ISetableSmartHandler<ImageHistogramViewerMode> Mode { get; private set; }

        public ISmartHandler<bool> HasColourImage { get; private set; }

        public bool IgnoreZero => false;

        public bool UseHistogramMargin => false;

        public ISmartRangeDouble Offset { get; private set; }

        public ISmartRangeDouble Stretch { get; private set; }

        private IImageFilter imageFilter;
        private SmartHandler<bool> hasColourImage;
        private SmartRangeDoubleHolder offset;
        private SmartRangeDoubleHolder stretch;
    }
}

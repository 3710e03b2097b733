/*
 * Supplies the guide image window with the guide imager's filter, camera, control settings and
 * histogram, plus the subframe view model passed in. It wraps the histogram viewer control in a
 * child view model. It also mirrors the guide display window's pixel-value flag, so changing that
 * flag on the display settings window reaches this window too.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class GuideVM : IxsalinWindowVMBase
    {
        private DisplayWindowVM displayWindowVM;

        public GuideVM(IImager guideImager,
            IImageHistogramViewerControl histCtrl, IHistogramSettings histSettings, SubframeVM subframeVM, DisplayWindowVM displayWindowVM)
            : base("Guide Window")
        {
            this.ImageFilter = guideImager.ImageFilter;
            this.SubframeVM = subframeVM;
            this.Camera = guideImager.Camera;
            this.ImageControlSettings = guideImager.ImageControlSettings;
            this.ImageHistogram = guideImager.ImageHistogram;
            this.displayWindowVM = displayWindowVM;
            this.ImageHistogramViewerControl = histCtrl;

            // This must come after ImageHistogramViewerControl is assigned, because the child is
            // built from that property.
            this.ImageHistogramViewerControlVM = this.AddChild(new ImageHistogramViewerControlVM(ImageHistogramViewerControl));

            this.AddFireChange(displayWindowVM.ShowPixelValue, () => ShowPixelValue);
        }

        public IImageHistogramViewerControl ImageHistogramViewerControl { get; private set; }
        public IImageHistogram ImageHistogram { get; private set; }
        public ImageHistogramViewerControlVM ImageHistogramViewerControlVM { get; private set; }

        public IImageControlSettings ImageControlSettings { get; private set; }

        public bool ShowPixelValue { get { return this.displayWindowVM.ShowPixelValue.Value; } }

        public IImageFilter ImageFilter { get; private set; }
        public SubframeVM SubframeVM { get; private set; }
        public ICamera2 Camera { get; private set; }
    }
}

/*
 * View model for an image histogram. It exposes the filter's pre-filter image, pixel stretcher and
 * colour balance, fixes both axes to a log scale, and builds a viewer control on the same filter.
 */
using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Ixsalin.Image.VM
{
	public class ImageHistogramVM : VMBaseCore
    {
		private IImageFilter imageFilter;
		private ImageHistogramViewerControl imageHistogramControl;

		public ImageHistogramVM(IImageFilter imageFilter) : base(null)
        {
			this.imageFilter = imageFilter;

			imageHistogramControl = new ImageHistogramViewerControl(imageFilter);

			// Image has no backing field, so this raises a change notification for Image whenever
			// the pre-filter image changes.
			AddFireChange(imageFilter.PreFilter, "Image");
		}

		public IImage Image
		{
			get
			{
				return imageFilter.PreFilter.Value;
			}
		}

		public IPixelStretcher PixelStretcher
		{
			get
			{
				return imageFilter.Filters.PixelStretcher;
			}
		}

		public IColourBalance ColourBalance
		{
			get
			{
				return imageFilter.Filters.ColourBalance;
			}
		}

		public HistogramAxisType XAxisType
		{
			get
			{
				return HistogramAxisType.Log;
			}
		}

		public HistogramAxisType YAxisType
		{
			get
			{
				return HistogramAxisType.Log;
			}
		}

		public IImageHistogramViewerControl ImageHistogramViewerControl
		{
			get
			{
				return imageHistogramControl;
			}
		}
    }
}

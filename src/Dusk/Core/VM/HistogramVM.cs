/*
 * Presents an image filter's pre-filter image and filters, plus the histogram axis settings, to a
 * histogram view. The constructor stores the three injected objects. It then registers the
 * pre-filter handler and both axis-type handlers with AddFireChange against the matching
 * properties. Every getter reads its source on each call, so nothing is cached here.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
	public class HistogramVM : VMBaseCore
	{
		private IHistogramSettings histSettings;
		private IImageFilter imageFilter;
		private IImageHistogramViewerControl imageHistogramControl;

		public HistogramVM(IHistogramSettings histSettings, IImageFilter imageFilter, IImageHistogramViewerControl imageHistogramViewerControl)
			: base(null)
		{
			this.histSettings = histSettings;
			this.imageFilter = imageFilter;
			this.imageHistogramControl = imageHistogramViewerControl;

			// The string has to equal the Image property name exactly, or the link to that
			// property is lost.
			AddFireChange(imageFilter.PreFilter, "Image");

			AddFireChange<HistogramAxisType>(histSettings.XAxisType, () => XAxisType);
			AddFireChange<HistogramAxisType>(histSettings.YAxisType, () => YAxisType);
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
				return histSettings.XAxisType.Value;
			}
		}

		public HistogramAxisType YAxisType
		{
			get
			{
				return histSettings.YAxisType.Value;
			}
		}

		public IImageHistogramViewerControl ImageHistogramViewerControl
		{
			get
			{
				return this.imageHistogramControl;
			}
		}
	}
}

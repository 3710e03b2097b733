/*
 * Gathers the state a histogram view needs for one image filter: the pre-filter image feed, the
 * filter's pixel stretcher and colour balance, a viewer control, and display settings. Every
 * member is assigned once in the constructor and has a private setter, so later changes happen
 * through the handlers' values rather than through new instances.
 */
using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Ixsalin.Image
{
	public class ImageHistogram : IImageHistogram
	{
		public ImageHistogram(IImageFilter imageFilter)
		{
			this.Image = imageFilter.PreFilterImage;
			this.PixelStretcher = imageFilter.Filters.PixelStretcher;
			this.ColourBalance = imageFilter.Filters.ColourBalance;
			ImageHistogramControl = new ImageHistogramViewerControl(imageFilter);
			// Both axes start logarithmic.
			XAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
			YAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
			// The X range starts at the pixel stretcher's default black and white levels.
			XMin = new SmartHandler<double>(Ixsalin.Image.PixelStretcher.BlackLevelDefault);
			XMax = new SmartHandler<double>(Ixsalin.Image.PixelStretcher.WhiteLevelDefault);
			MouseMode = new SmartHandler<ImageHistogramMouseButtonMode>(ImageHistogramMouseButtonMode.Default);
			// Reset delegates to the pixel stretcher's own ResetToDefaults and leaves this
			// object's axis and mouse settings untouched.
			ResetToDefaults = new SmartAction(imageFilter.Filters.PixelStretcher.ResetToDefaults);
			NormalTickType = new SmartHandler<ImageHistogramNormalTickType>(ImageHistogramNormalTickType.Default);
		}

		public ISmartFireAndForget<IPreFilteredImage> Image { get; private set; }
		public IPixelStretcher PixelStretcher { get; private set; }
		public IColourBalance ColourBalance { get; private set; }
		public IImageHistogramViewerControl ImageHistogramControl { get; private set; }
		public ISetableSmartHandler<HistogramAxisType> XAxisType { get; private set; }
		public ISetableSmartHandler<HistogramAxisType> YAxisType { get; private set; }
		public ISetableSmartHandler<double> XMin { get; private set; }
		public ISetableSmartHandler<double> XMax { get; private set; }
		public ISetableSmartHandler<ImageHistogramMouseButtonMode> MouseMode { get; private set; }
		public ISmartAction ResetToDefaults { get; private set; }
		public ISetableSmartHandler<ImageHistogramNormalTickType> NormalTickType { get; private set; }
	}
}

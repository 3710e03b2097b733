using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Ixsalin.Image
{
    /// <summary>
    /// What the histogram viewer shows and edits.
    /// </summary>
    public interface IImageHistogram
    {
        ISmartFireAndForget<IPreFilteredImage> Image { get; }

        IPixelStretcher PixelStretcher { get; }

        IColourBalance ColourBalance { get; }

        IImageHistogramViewerControl ImageHistogramControl { get; }

        ISetableSmartHandler<HistogramAxisType> XAxisType { get; }

        ISetableSmartHandler<HistogramAxisType> YAxisType { get; }

        ISetableSmartHandler<double> XMin { get; }

        ISetableSmartHandler<double> XMax { get; }

        ISetableSmartHandler<ImageHistogramMouseButtonMode> MouseMode { get; }

        ISetableSmartHandler<ImageHistogramNormalTickType> NormalTickType { get; }
    }
}

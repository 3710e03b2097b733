using Ixsalin.Core;

namespace Ixsalin.Image.Control
{
    /// <summary>
    /// The channel the histogram viewer adjusts, and that channel's colour balance.
    /// </summary>
    public interface IImageHistogramViewerControl
    {
        ISetableSmartHandler<ImageHistogramViewerMode> Mode { get; }

        ISmartHandler<bool> HasColourImage { get; }

        bool IgnoreZero { get; }

        bool UseHistogramMargin { get; }

        ISmartRangeDouble Offset { get; }

        ISmartRangeDouble Stretch { get; }
    }
}

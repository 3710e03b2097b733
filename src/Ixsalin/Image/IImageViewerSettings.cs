using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageViewerSettings
    {
        ISetableSmartHandler<bool> XFlip { get; }

        ISetableSmartHandler<bool> YFlip { get; }

        ISetableSmartHandler<ImageQualityType> Quality { get; }

        ISmartRangeDouble ZoomValue { get; }

        ISetableSmartHandler<CrosshairMode> CrosshairMode { get; }

        ISetableSmartHandler<bool> SubFrameMode { get; }

        ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction { get; }

        ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction { get; }

        ISetableSmartHandler<bool> ShowPixelValue { get; }
    }
}

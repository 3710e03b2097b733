using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Display options of an image control: flips, crosshairs, subframe mode and quality.
    /// </summary>
    public interface IImageControlSettings
    {
        ISetableSmartHandler<bool> XFlip { get; }

        ISetableSmartHandler<bool> YFlip { get; }

        ISetableSmartHandler<ImageQualityType> Quality { get; }

        ISetableSmartHandler<CrosshairMode> CrosshairMode { get; }

        ISetableSmartHandler<bool> SubFrameMode { get; }
    }
}

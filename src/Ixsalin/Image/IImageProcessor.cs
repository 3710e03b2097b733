using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Turns raw camera frames into processed images and tracks their FWHM.
    /// </summary>
    public interface IImageProcessor
    {
        void Update(IRawImage rawImage);

        void ResetFWHM();

        ISmartHandler<IImage> Image { get; }

        IFWHMMonitor FWHMMonitor { get; }

        IImageProcessorSettings Settings { get; }
    }
}

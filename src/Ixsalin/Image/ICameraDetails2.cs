using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraDetails2
    {
        ISmartHandler<string> Name { get; }
        ISmartHandler<string> SerialNumber { get; }
        ISmartHandler<int> Protocol { get; }
        ISmartHandler<int> NmrPixelsX { get; }
        ISmartHandler<int> NmrPixelsY { get; }
        ISmartHandler<double> PixelMicronsX { get; }
        ISmartHandler<double> PixelMicronsY { get; }
        ISmartHandler<int> CCDFlags { get; }
        ISmartHandler<int> Cameraflags { get; }
        ISmartHandler<string> Description { get; }
        ISmartHandler<string> Manufacturer { get; }
        ISmartHandler<CameraColourType> ColourType { get; }
        ISmartHandler<int> BayerOffsetX { get; }
        ISmartHandler<int> BayerOffsetY { get; }
    }
}

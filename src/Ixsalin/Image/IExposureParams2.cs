using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IExposureParams2
    {
        ISmartRangeTimeSpan ExposureTime { get; }
        ISetableSmartHandler<BinningMode> BinningMode { get; }
        ISmartRangeInt XBin { get; }
        ISmartRangeInt YBin { get; }
        ISubframe Subframe { get; }
        ISetableSmartHandler<CameraColourMode> ColourMode { get; }
        ISmartHandler<ushort?> Gain { get; }
        ISmartHandler<ushort?> Offset { get; }
        ISetableSmartHandler<ushort?> Filter { get; }
        ISetableSmartHandler<double?> SetTemp { get; }
        ISetableSmartHandler<double?> CCDTemp { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraGain
    {
        ISmartHandler<bool> HasGainControl { get; }
        ISmartRangeInt Gain { get; }
        ISmartRangeInt PreviewGain { get; }
        ISmartRangeInt Offset { get; }
        ISmartRangeInt PreviewOffset { get; }
    }
}

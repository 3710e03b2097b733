using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDemoCamReplayControl
    {
        IIxsalinDirectory ReplayDir { get; }
        ISmartRangeInt File { get; }
        ISmartHandler<IRawImage> Image { get; }
        ISmartHandler<IRawImage> NextImage { get; }
    }
}

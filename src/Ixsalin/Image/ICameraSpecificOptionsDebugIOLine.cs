using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionsDebugIOLine
    {
        ISmartRangeInt Address { get; }
        ISmartHandler<bool> Value { get; }
        ISmartAction RefreshValue { get; }
    }
}

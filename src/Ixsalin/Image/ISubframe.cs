using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISubframe
    {
        ISmartRangeInt X { get; }
        ISmartRangeInt Y { get; }
        ISmartRangeInt Width { get; }
        ISmartRangeInt Height { get; }
        ISmartAction SetFullFrame { get; }
        ISmartHandler<bool> IsFullFrame { get; }
    }
}

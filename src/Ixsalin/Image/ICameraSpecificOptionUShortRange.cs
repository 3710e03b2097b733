using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionUShortRange
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartRangeInt Value { get; }
    }
}

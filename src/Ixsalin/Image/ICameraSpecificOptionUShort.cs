using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionUShort
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<ushort> Value { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionBool
    {
        ISmartHandler<bool> HasOption { get; }
        ISetableSmartHandler<bool> Value { get; }
    }
}

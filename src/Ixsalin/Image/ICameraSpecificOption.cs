using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOption<T>
    {
        ISmartHandler<bool> HasOption { get; }
        ISetableSmartHandler<T> Value { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IDarkModeControl
    {
        ISmartHandler<bool> CanControl { get; }
        ISetableSmartHandler<bool> DarkMode { get; }
    }
}

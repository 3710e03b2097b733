using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionVersion
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<int> Major { get; }
        ISmartHandler<int> Minor { get; }
        ISmartHandler<int> Patch { get; }
    }
}

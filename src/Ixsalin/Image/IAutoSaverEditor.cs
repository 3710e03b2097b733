using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IAutoSaverEditor
    {
        ISetableSmartHandler<bool> IsAutoSave { get; }

        IIxsalinDirectory Directory { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPreviewModeControl
    {
        ISmartHandler<bool> HasPreview { get; }
        ISetableSmartHandler<bool> Preview { get; }
    }
}

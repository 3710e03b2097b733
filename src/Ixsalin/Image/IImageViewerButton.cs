using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageViewerButton
    {
        ISetableSmartHandler<object> Content { get; }

        ISetableSmartHandler<bool> IsVisible { get; }

        ISmartAction Action { get; }
    }
}

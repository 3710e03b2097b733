using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageProcessorSettings
    {
        ISetableSmartHandler<bool> AddQToFWHM { get; }
    }
}

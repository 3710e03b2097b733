using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageTrigger
    {
        ISmartHandler<bool> CanTakeImage { get; }
    }
}

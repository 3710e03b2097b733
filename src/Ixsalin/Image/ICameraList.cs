using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraList
    {
        IAvailableCamera None { get; }
        IAvailableCamera DemoCam { get; }
        IArray<IAvailableCamera> AvailableCameras { get; }
    }
}

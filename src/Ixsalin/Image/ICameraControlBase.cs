using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraControlBase<TCam> : IShutdown where TCam : IControlableCamera
    {
        int ID { get; }
        ISmartHandler<TCam> Camera { get; }
        ISmartHandler<string> CameraSerialNumber { get; }

        bool SetCamera(TCam camera);
    }
}

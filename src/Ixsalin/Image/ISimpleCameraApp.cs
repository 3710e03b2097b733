using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISimpleCameraApp : ICameraSelector, IStandardApp
    {
        ICamera2 ActiveCamera { get; }
    }
}

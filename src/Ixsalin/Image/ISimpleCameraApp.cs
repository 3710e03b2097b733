namespace Ixsalin.Image
{
    public interface ISimpleCameraApp : ICameraSelector
    {
        ICamera2 ActiveCamera { get; }
    }
}

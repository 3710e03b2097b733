using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The camera size and subframe that an image viewer shows.
    /// </summary>
    public interface IImageViewerCamera
    {
        ISmartHandler<int> CameraWidth { get; }

        ISmartHandler<int> CameraHeight { get; }

        ISubframe Subframe { get; }
    }
}

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Simple abstraction of Camera for Image Viewer, prefer this to ICamera.
    /// </summary>
    public class ImageViewerCamera : IImageViewerCamera
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerCamera"/> class.
        /// </summary>
        /// <param name="camera">The camera.</param>
        public ImageViewerCamera(ICamera2 camera)
        {
            // These handlers come from the camera itself, so changes on the camera side reach the
            // viewer.
            this.CameraWidth = camera.NmrPixelsX;
            this.CameraHeight = camera.NmrPixelsY;
            this.Subframe = camera.Subframe;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerCamera"/> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public ImageViewerCamera(int width, int height)
        {
            // Fixed-size form with no camera; the subframe is created to cover the full width by
            // height.
            this.CameraWidth = new SmartHandler<int>(width);
            this.CameraHeight = new SmartHandler<int>(height);
            this.Subframe = new Subframe(width, height);
        }

        /// <summary>
        /// Gets the width of the camera
        /// </summary>
        public ISmartHandler<int> CameraWidth { get; private set; }

        /// <summary>
        /// Gets the height of the camera
        /// </summary>
        public ISmartHandler<int> CameraHeight { get; private set; }

        /// <summary>
        /// Gets the subframe
        /// </summary>
        public ISubframe Subframe { get; private set; }
    }
}

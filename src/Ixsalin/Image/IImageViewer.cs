using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// What an image view shows and the mouse and button state it reports back.
    /// </summary>
    public interface IImageViewer : IImageViewerSettings
    {
        ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; }

        ISmartHandler<IIxsalinBitmap> Bitmap { get; }

        ISmartHandler<int> CameraWidth { get; }

        ISmartHandler<int> CameraHeight { get; }

        ISubframe Subframe { get; }

        ISetableSmartHandler<bool> ReportMouseImageValue { get; }

        ISetableSmartHandler<int> MouseImageX { get; }

        ISetableSmartHandler<int> MouseImageY { get; }

        ISetableSmartHandler<float> MouseImageValue { get; }

        IImageViewerButton Resize { get; }

        IImageViewerButton FullScreen { get; }

        IImageViewerButton UnFullScreen { get; }

        IImageViewerButton PopOut { get; }

        ISmartFunction<CustomClickPoint> CustomClick { get; }

        void OnRectangle(ImageViewerMouseAction action, int x, int y, int w, int h);

        void OnCustomClick(int x, int y);
    }
}

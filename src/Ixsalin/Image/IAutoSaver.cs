namespace Ixsalin.Image
{
    /// <summary>
    /// Saves each raw frame when auto save is on.
    /// </summary>
    public interface IAutoSaver
    {
        void SaveImage(IImageDetails details, IPixelList rawPixels, bool? isColour);

        void SaveDetails();
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// A frame as read from the camera, before hot-pixel removal or debayering.
    /// </summary>
    public interface IRawImage
    {
        IImageDetails Details { get; }

        ImageType Type { get; }

        IPixelList Pixels { get; }

        IPermanentHotPixelList HotPixels { get; }

        IBinningInfo BinningInfo { get; }
    }
}

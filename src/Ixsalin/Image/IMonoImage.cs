namespace Ixsalin.Image
{
    /// <summary>
    /// An image with one plane of pixels.
    /// </summary>
    public interface IMonoImage : IImage
    {
        IPixelList Pixels { get; }
    }
}

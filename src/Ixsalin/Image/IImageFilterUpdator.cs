namespace Ixsalin.Image
{
    /// <summary>
    /// Takes the next image to filter.
    /// </summary>
    public interface IImageFilterUpdator
    {
        void Update(IImage image);
    }
}

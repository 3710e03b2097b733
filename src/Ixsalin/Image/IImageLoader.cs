namespace Ixsalin.Image
{
    /// <summary>
    /// Loads saved frames by index.
    /// </summary>
    public interface IImageLoader
    {
        IImage GetImage(int i);

        int NmrImage { get; }
    }
}

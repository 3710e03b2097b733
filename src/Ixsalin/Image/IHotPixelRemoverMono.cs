namespace Ixsalin.Image
{
    /// <summary>
    /// Removes hot pixels from a mono pixel list in place.
    /// </summary>
    public interface IHotPixelRemoverMono
    {
        void RemoveHotPixels(IPixelList image);
    }
}

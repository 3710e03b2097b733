namespace Ixsalin.Image
{
    /// <summary>
    /// Removes hot pixels from the four Bayer planes before debayering.
    /// </summary>
    public interface IHotPixelRemoverColourPreDebayer
    {
        void RemoveHotPixels(ushort[] pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue);

        void RemoveHotPixels(IPixelList pixels, IPixelList red, IPixelList green1, IPixelList green2, IPixelList blue, bool hasExtraColumn);
    }
}

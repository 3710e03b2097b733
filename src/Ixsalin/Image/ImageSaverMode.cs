namespace Ixsalin.Image
{
    /// <summary>
    /// Standard saves the image data; AsOnScreen saves it as displayed.
    /// </summary>
    public enum ImageSaverMode
    {
        Standard = 0,
        AsOnScreen
    }
}

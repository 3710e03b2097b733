namespace Ixsalin.Image.Control
{
    /// <summary>
    /// Which channel the histogram viewer shows and adjusts.
    /// </summary>
    public enum ImageHistogramViewerMode
    {
        None = 0,
        BlackWhite,
        Red,
        Green,
        Blue
    }
}

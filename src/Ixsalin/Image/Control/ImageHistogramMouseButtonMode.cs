namespace Ixsalin.Image.Control
{
    /// <summary>
    /// What the mouse buttons do on the histogram viewer.
    /// </summary>
    public enum ImageHistogramMouseButtonMode
    {
        Default = 0
    }
}

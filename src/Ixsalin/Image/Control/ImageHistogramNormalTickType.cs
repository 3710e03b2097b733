namespace Ixsalin.Image.Control
{
    /// <summary>
    /// Ticks drawn on the histogram axis: the full set, or only the maximum and minimum.
    /// </summary>
    public enum ImageHistogramNormalTickType
    {
        Default = 0,
        MaxMinOnly
    }
}

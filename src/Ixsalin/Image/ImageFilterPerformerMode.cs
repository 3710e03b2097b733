namespace Ixsalin.Image
{
    /// <summary>
    /// Whether the filter performer makes display bytes or a filtered image.
    /// </summary>
    public enum ImageFilterPerformerMode
    {
        CreateBytes = 0,
        CreateImage
    }
}

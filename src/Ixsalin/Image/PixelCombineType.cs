namespace Ixsalin.Image
{
    /// <summary>
    /// How stacked pixel values are combined.
    /// </summary>
    public enum PixelCombineType
    {
        Value = 0,
        SigmaThrow
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// File formats an image can be saved in.
    /// </summary>
    public enum ImageSaveType
    {
        FIT = 0,
        JPEG,
        PNG,
        TIFF
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Operating system services that the image display needs.
    /// </summary>
    public interface IOSHelperImage
    {
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Which value a stack pixel keeps when the new frame's pixel is thrown out as an outlier.
    /// </summary>
    public enum ImageCombineFailType
    {
        KeepNewer
    }
}

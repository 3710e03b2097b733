namespace Ixsalin.Image
{
    public enum ImageViewerMouseAction
    {
        None,
        Drag
    }
}

namespace Ixsalin.Image
{
    public enum ZoomSpeed
    {
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Unit of the pHYs chunk's pixel sizes.
    /// </summary>
    public enum PNGpHYsUnitSpecifier : byte
    {
        Unknown = 0,
        Metre = 1
    }
}

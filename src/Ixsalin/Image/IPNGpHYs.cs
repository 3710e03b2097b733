namespace Ixsalin.Image
{
    /// <summary>
    /// The PNG physical pixel size chunk.
    /// </summary>
    public interface IPNGpHYs
    {
        uint PixelsPerUnitX { get; }

        uint PixelsPerUnitY { get; }

        PNGpHYsUnitSpecifier UnitSpecifier { get; }
    }
}

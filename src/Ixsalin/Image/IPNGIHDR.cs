namespace Ixsalin.Image
{
    /// <summary>
    /// The PNG image header chunk.
    /// </summary>
    public interface IPNGIHDR
    {
        int Width { get; }

        int Height { get; }

        byte BitDepth { get; }

        byte ColourType { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// The PNG gamma chunk.
    /// </summary>
    public interface IPNGgAMA
    {
        uint Gamma { get; }
    }
}

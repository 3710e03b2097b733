namespace Ixsalin.Image
{
    /// <summary>
    /// Statistics kept by a pre-debayer hot-pixel remover; it records none yet.
    /// </summary>
    public class DebayerStats
    {
    }
}

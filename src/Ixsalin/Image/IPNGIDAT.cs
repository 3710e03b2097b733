namespace Ixsalin.Image
{
    /// <summary>
    /// A PNG image data chunk.
    /// </summary>
    public interface IPNGIDAT
    {
        int NmrDataBytes { get; }
    }
}

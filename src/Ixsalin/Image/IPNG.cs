namespace Ixsalin.Image
{
    /// <summary>
    /// A PNG file read chunk by chunk.
    /// </summary>
    public interface IPNG
    {
        bool ReadFromFile(string file);

        IPNGIHDR IHDR { get; }
    }
}

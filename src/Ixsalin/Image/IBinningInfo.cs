namespace Ixsalin.Image
{
    public interface IBinningInfo
    {
        BinningMode Mode { get; }
        int XBin { get; }
        int YBin { get; }
    }
}

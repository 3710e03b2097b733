namespace Ixsalin.Image
{
    public interface IFastModeRAMWriter : IFastModeTempFileWriter
    {
    }
}

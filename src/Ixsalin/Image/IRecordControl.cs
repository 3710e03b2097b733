namespace Ixsalin.Image
{
    public interface IRecordControl
    {
    }
}

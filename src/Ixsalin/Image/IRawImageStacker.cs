namespace Ixsalin.Image
{
    public interface IRawImageStacker
    {
    }
}

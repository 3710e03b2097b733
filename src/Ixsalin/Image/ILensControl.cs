namespace Ixsalin.Image
{
    public interface ILensControl
    {
    }
}

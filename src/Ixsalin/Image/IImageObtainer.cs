namespace Ixsalin.Image
{
    public interface IImageObtainer
    {
        IImage GetImage(string file);
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Type and details shared by mono and colour images.
    /// </summary>
    public abstract class ImageBase
    {
        protected ImageBase(ImageType type, IImageDetails details)
        {
            Type = type;
            this.details = details;
        }

        public ImageType Type { get; private set; }

        public IImageDetails Details => details;

        protected IImageDetails details;
    }
}

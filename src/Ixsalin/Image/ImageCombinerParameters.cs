namespace Ixsalin.Image
{
    public class ImageCombinerParameters : IImageCombinerParameters
    {
        public ImageCombinerParameters(int nmrImage, int width, int height, PixelCombineType pixelCombineType, ImageCombineFailType imageCombineFailType)
        {
            this.NmrImage = nmrImage;
            this.Width = width;
            this.Height = height;
            this.PixelCombineType = pixelCombineType;
            this.ImageCombineFailType = imageCombineFailType;
        }

        public int NmrImage { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public PixelCombineType PixelCombineType { get; private set; }

        public ImageCombineFailType ImageCombineFailType { get; private set; }
    }
}

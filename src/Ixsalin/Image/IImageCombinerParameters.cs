namespace Ixsalin.Image
{
    /// <summary>
    /// How a frame joins the stack: NmrImage is the frame count it is weighted against.
    /// </summary>
    public interface IImageCombinerParameters
    {
        int NmrImage { get; }

        int Width { get; }

        int Height { get; }

        PixelCombineType PixelCombineType { get; }

        ImageCombineFailType ImageCombineFailType { get; }
    }
}

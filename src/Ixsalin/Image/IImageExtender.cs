namespace Ixsalin.Image
{
    /// <summary>
    /// Sizes and the main pixel plane of an image; for colour the green plane stands for the image.
    /// </summary>
    public static class IImageExtender
    {
        public static int Width(this IImage image)
        {
            return image.Details.Width;
        }

        public static int Height(this IImage image)
        {
            return image.Details.Height;
        }

        public static int NmrPixel(this IImage image)
        {
            return image.Details.NmrPixel();
        }

        public static int NmrPixel(this IImageDetails details)
        {
            return details.Width * details.Height;
        }

        public static IPixelList GetMainPixelList(this IImage image)
        {
            var colour = image as IColourImage;
            return colour != null ? colour.GreenPixels : ((IMonoImage)image).Pixels;
        }

        public static void SaveFITS(this IImage image, string path)
        {
            image.Save(path, null);
        }
    }
}

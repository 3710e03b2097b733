namespace Ixsalin.Image
{
    public static class IImageDetailsExtender
    {
        /// <summary>
        /// Same frame geometry: position, size, binning and Bayer offsets, so the pixels of the two
        /// frames line up and can be combined.
        /// </summary>
        public static bool IsTheSameAs(this IImageDetails details, IImageDetails toCompare)
        {
            return details.X == toCompare.X && details.Y == toCompare.Y &&
                details.Width == toCompare.Width && details.Height == toCompare.Height &&
                details.XBin == toCompare.XBin && details.YBin == toCompare.YBin &&
                details.XBayerOffset == toCompare.XBayerOffset && details.YBayerOffset == toCompare.YBayerOffset;
        }
    }
}

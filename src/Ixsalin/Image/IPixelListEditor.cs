namespace Ixsalin.Image
{
    /// <summary>
    /// A pixel list that can be resized and written to.
    /// </summary>
    public interface IPixelListEditor : IPixelList
    {
        /// <summary>
        /// Sizes the list to width by height pixels.
        /// </summary>
        void SetPixels(int width, int height);

        void CopyFrom(IPixelList pixels);
    }
}

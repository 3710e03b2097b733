namespace Ixsalin.Image
{
    /// <summary>
    /// One hot pixel found in a dark frame: its index (y * width + x) and its value.
    /// </summary>
    public class PermanentHotPixel
    {
        public PermanentHotPixel(int pixelIndex, ushort value)
        {
            this.PixelIndex = pixelIndex;
            this.Value = value;
        }

        public int PixelIndex { get; private set; }

        public ushort Value { get; private set; }
    }
}

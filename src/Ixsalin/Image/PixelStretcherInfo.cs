namespace Ixsalin.Image
{
    public class PixelStretcherInfo : IPixelStretcherInfo
    {
        public PixelStretcherInfo()
            : this(PixelStretcher.BlackLevelDefault, PixelStretcher.WhiteLevelDefault, PixelStretcher.GrayLevelDefault)
        {
        }

        public PixelStretcherInfo(int black, int white, int gray)
        {
            Black = black;
            White = white;
            Gray = gray;
        }

        public PixelStretcherInfo(IPixelStretcher pixelStretcher)
        {
            SetFrom(pixelStretcher);
        }

        public void SetFrom(IPixelStretcher pixelStretcher)
        {
            Black = pixelStretcher.Black.Value.Value;
            White = pixelStretcher.White.Value.Value;
            Gray = pixelStretcher.Gray.Value.Value;
        }

        public void SetFrom(IPixelStretcherInfo info)
        {
            Black = info.Black;
            White = info.White;
            Gray = info.Gray;
        }

        public int Black { get; private set; }

        public int White { get; private set; }

        public int Gray { get; private set; }
    }
}

namespace Ixsalin.Image
{
    public interface IPixelStretcherEditor : IPixelStretcher
    {
        void SetAutoRangeValues(IImage image);

        void ResetToDefaults();
    }
}

namespace Ixsalin.Image
{
    public interface IImageFiltersEditor
    {
        IPixelStretcherEditor PixelStretcher { get; }

        IColourBalance ColourBalance { get; }

        ISaturationFilter Saturation { get; }

        IImageFilterDisplayInfo DisplayInfo { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// The live filters applied to displayed images.
    /// </summary>
    public interface IImageFilters
    {
        IPixelStretcher PixelStretcher { get; }

        IColourBalance ColourBalance { get; }

        ISaturationFilter Saturation { get; }

        IImageFilterDisplayInfo DisplayInfo { get; }
    }
}

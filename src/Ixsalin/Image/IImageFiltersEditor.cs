namespace Ixsalin.Image
{
    /// <summary>
    /// The live filters, with a pixel stretcher that takes each image's levels.
    /// </summary>
    public interface IImageFiltersEditor : IImageFilters
    {
        new IPixelStretcherEditor PixelStretcher { get; }
    }
}

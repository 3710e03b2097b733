namespace Ixsalin.Image
{
    /// <summary>
    /// The filter settings for one filter pass.
    /// </summary>
    public interface IImageFilterDetails
    {
        IPixelStretcherInfo PixelStretcher { get; }

        IColourBalanceDetails ColourBalance { get; }

        ISaturationFilterDetails Saturation { get; }

        IImageFilterDisplayInfo DisplayInfo { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// The image and filter details handed to one filter pass.
    /// </summary>
    public interface IFilterInfo
    {
        IImage Image { get; }

        IImageFilterDetails FilterDetails { get; }

        bool IsNewImage { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// The input and output of the filter thread's current pass.
    /// </summary>
    public interface IImageFilterThreadData
    {
        IPreFilteredImage PreImage { get; }

        bool PreImageIsNew { get; }

        IImageFilterDetails FilterDetails { get; }

        IFilteredImage FilteredImage { get; }
    }
}

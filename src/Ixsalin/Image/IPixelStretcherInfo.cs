namespace Ixsalin.Image
{
    /// <summary>
    /// Black, white and gray display levels at one moment.
    /// </summary>
    public interface IPixelStretcherInfo
    {
        int Black { get; }

        int White { get; }

        int Gray { get; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Saturation and brightness at one moment.
    /// </summary>
    public interface ISaturationFilterDetails
    {
        int Saturation { get; }

        int Brightness { get; }
    }
}

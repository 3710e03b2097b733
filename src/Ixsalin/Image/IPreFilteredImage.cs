namespace Ixsalin.Image
{
    /// <summary>
    /// The image handed to the filters, with the ID of the pass that set it.
    /// </summary>
    public interface IPreFilteredImage
    {
        int ID { get; }

        IImage Image { get; }
    }
}

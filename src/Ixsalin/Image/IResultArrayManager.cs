namespace Ixsalin.Image
{
    /// <summary>
    /// Hands out an array to fill, then switches it to be the result.
    /// </summary>
    public interface IResultArrayManager<T>
    {
        T[] GetEditArray(int nPixel);

        T[] Switch();
    }
}

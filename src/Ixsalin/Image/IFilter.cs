namespace Ixsalin.Image
{
    /// <summary>
    /// One filter of a wheel.
    /// </summary>
    public interface IFilter
    {
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// Reads a value from the camera with the given handle; false when the call failed.
    /// </summary>
    public delegate bool DORVILIAFunc<T>(uint handle, out T value);
}

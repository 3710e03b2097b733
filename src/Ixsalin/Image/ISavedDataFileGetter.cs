namespace Ixsalin.Image
{
    /// <summary>
    /// Numbered access to saved image files.
    /// </summary>
    public interface ISavedDataFileGetter
    {
        string GetFile(int i);

        int NmrFile { get; }
    }
}

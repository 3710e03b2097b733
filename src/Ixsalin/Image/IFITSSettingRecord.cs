namespace Ixsalin.Image
{
    /// <summary>
    /// An extra FITS header entry and whether to write it.
    /// </summary>
    public interface IFITSSettingRecord
    {
        string Title { get; set; }

        string Value { get; set; }

        bool Include { get; set; }
    }
}

namespace Ixsalin.Image
{
    /// <summary>
    /// A FITS header card as written: keyword and the 70-character value field.
    /// </summary>
    public interface IFITSHeaderItemIO
    {
        string Keyword { get; }

        bool HasValue { get; }

        string GetValueString();
    }
}

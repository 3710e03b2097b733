/*
 * Holds one FITS header entry as a title and a value, with a flag for whether to include it; a new
 * record starts empty and excluded.
 */
namespace Ixsalin.Image
{
    public class FITSSettingRecord : IFITSSettingRecord
    {
        public string Title { get; set; } = null!;
        public string Value { get; set; } = null!;
        public bool Include { get; set; }

        public FITSSettingRecord()
        {
            Title = string.Empty;
            Value = string.Empty;
            Include = false;
        }
    }
}

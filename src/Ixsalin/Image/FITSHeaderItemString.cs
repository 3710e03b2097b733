namespace Ixsalin.Image
{
    /// <summary>
    /// A text value, written quoted and at least 8 characters long.
    /// </summary>
    public class FITSHeaderItemString : FITSHeaderItemBase<string>
    {
        public FITSHeaderItemString(string keyword, string value)
            : base(keyword, value)
        {
        }

        protected override bool TryParse(string text, out string value)
        {
            value = text.Trim('\'').TrimEnd();
            return true;
        }

        protected override string Format(string value)
        {
            return string.Format("'{0}'", value.Replace("'", "''").PadRight(8));
        }
    }
}

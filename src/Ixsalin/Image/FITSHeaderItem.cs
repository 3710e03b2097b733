namespace Ixsalin.Image
{
    /// <summary>
    /// A header card as read from a file, with its value text kept as written.
    /// </summary>
    public class FITSHeaderItem : IFITSHeaderItemIO
    {
        public FITSHeaderItem(string keyword, bool hasValue, string value, string comment)
        {
            Keyword = keyword.Trim();
            HasValue = hasValue;
            Value = value.Trim();
            this.comment = comment.Trim();
        }

        public string Keyword { get; private set; }

        public bool HasValue { get; private set; }

        public string Value { get; private set; }

        public string GetValueString()
        {
            var text = comment.Length == 0 ? Value : string.Format("{0} / {1}", Value, comment);
            return text.Length > 70 ? text.Substring(0, 70) : text.PadRight(70);
        }

        /// <summary>
        /// The keyword padded to 8 characters followed by the value indicator "= ".
        /// </summary>
        public static string GetKeywordString(string keyword)
        {
            return string.Format("{0}= ", keyword.PadRight(8));
        }

        public static string CreateBlank(int n)
        {
            return new string(' ', n);
        }

        private string comment;
    }
}

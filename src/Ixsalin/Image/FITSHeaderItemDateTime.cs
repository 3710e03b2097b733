using System;
using System.Globalization;

namespace Ixsalin.Image
{
    /// <summary>
    /// A date written as a quoted ISO 8601 string, as DATE-OBS is.
    /// </summary>
    public class FITSHeaderItemDateTime : FITSHeaderItemBase<DateTime>
    {
        public FITSHeaderItemDateTime(string keyword)
            : base(keyword)
        {
        }

        protected override bool TryParse(string text, out DateTime value)
        {
            return DateTime.TryParse(text.Trim('\'', ' '), CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        protected override string Format(DateTime value)
        {
            return string.Format("'{0}'", value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
        }
    }
}

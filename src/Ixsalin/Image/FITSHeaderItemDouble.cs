using System.Globalization;

namespace Ixsalin.Image
{
    public class FITSHeaderItemDouble : FITSHeaderItemBase<double>
    {
        public FITSHeaderItemDouble(string keyword)
            : base(keyword)
        {
        }

        public FITSHeaderItemDouble(string keyword, double value)
            : base(keyword, value)
        {
        }

        protected override bool TryParse(string text, out double value)
        {
            return double.TryParse(text.Replace('D', 'E'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected override string Format(double value)
        {
            return Fixed(value.ToString("G", CultureInfo.InvariantCulture));
        }
    }
}

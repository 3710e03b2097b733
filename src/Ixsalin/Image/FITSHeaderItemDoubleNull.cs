using System.Globalization;

namespace Ixsalin.Image
{
    public class FITSHeaderItemDoubleNull : FITSHeaderItemBase<double?>
    {
        public FITSHeaderItemDoubleNull(string keyword)
            : base(keyword)
        {
        }

        protected override bool TryParse(string text, out double? value)
        {
            double number;
            var ok = double.TryParse(text.Replace('D', 'E'), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            value = ok ? number : (double?)null;
            return ok;
        }

        protected override string Format(double? value)
        {
            return Fixed(value.GetValueOrDefault().ToString("G", CultureInfo.InvariantCulture));
        }
    }
}

using System.Globalization;

namespace Ixsalin.Image
{
    public class FITSHeaderItemInt : FITSHeaderItemBase<int>
    {
        public FITSHeaderItemInt(string keyword)
            : base(keyword)
        {
        }

        public FITSHeaderItemInt(string keyword, int value)
            : base(keyword, value)
        {
        }

        protected override bool TryParse(string text, out int value)
        {
            double number;
            var ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            value = (int)number;
            return ok;
        }

        protected override string Format(int value)
        {
            return Fixed(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}

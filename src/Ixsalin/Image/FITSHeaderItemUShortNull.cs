using System.Globalization;

namespace Ixsalin.Image
{
    public class FITSHeaderItemUShortNull : FITSHeaderItemBase<ushort?>
    {
        public FITSHeaderItemUShortNull(string keyword)
            : base(keyword)
        {
        }

        protected override bool TryParse(string text, out ushort? value)
        {
            double number;
            var ok = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number >= 0 && number <= ushort.MaxValue;
            value = ok ? (ushort)number : (ushort?)null;
            return ok;
        }

        protected override string Format(ushort? value)
        {
            return Fixed(value.GetValueOrDefault().ToString(CultureInfo.InvariantCulture));
        }
    }
}

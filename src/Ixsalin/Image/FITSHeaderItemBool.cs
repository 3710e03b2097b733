namespace Ixsalin.Image
{
    public class FITSHeaderItemBool : FITSHeaderItemBase<bool>
    {
        public FITSHeaderItemBool(string keyword)
            : base(keyword)
        {
        }

        public FITSHeaderItemBool(string keyword, bool value)
            : base(keyword, value)
        {
        }

        protected override bool TryParse(string text, out bool value)
        {
            value = text.StartsWith("T");
            return text.StartsWith("T") || text.StartsWith("F");
        }

        protected override string Format(bool value)
        {
            return Fixed(value ? "T" : "F");
        }
    }
}

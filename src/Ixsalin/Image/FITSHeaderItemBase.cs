namespace Ixsalin.Image
{
    /// <summary>
    /// A header card holding a typed value; it has a value once one is set or read.
    /// </summary>
    public abstract class FITSHeaderItemBase<T> : IFITSHeaderItemIO
    {
        protected FITSHeaderItemBase(string keyword)
        {
            Keyword = keyword;
        }

        protected FITSHeaderItemBase(string keyword, T value)
            : this(keyword)
        {
            ActualValue = value;
        }

        public string Keyword { get; private set; }

        public bool HasValue => isSet && actualValue != null;

        public T ActualValue
        {
            get { return actualValue; }
            set
            {
                actualValue = value;
                isSet = true;
            }
        }

        /// <summary>
        /// Sets the value from a card's value text; text that doesn't parse leaves it unchanged.
        /// </summary>
        public bool TryReadFrom(string text)
        {
            T value;
            if (!TryParse(text.Trim(), out value))
            {
                return false;
            }
            ActualValue = value;
            return true;
        }

        public string GetValueString()
        {
            var text = Format(actualValue);
            return text.Length > 70 ? text.Substring(0, 70) : text.PadRight(70);
        }

        protected abstract bool TryParse(string text, out T value);

        protected abstract string Format(T value);

        /// <summary>
        /// Fixed format: numbers and logicals end in column 30.
        /// </summary>
        protected static string Fixed(string text)
        {
            return text.PadLeft(20);
        }

        private T actualValue;
        private bool isSet;
    }
}

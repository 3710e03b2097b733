/*
 * Binds the smart handler holder to string with a converter that accepts any element text
 * unchanged and always succeeds.
 */
using System.Reflection;


namespace Ixsalin.Core
{
    public class SmartPropertyHolderString : SmartPropertyHolderBase<string>, IPropertyHolder
    {
        public SmartPropertyHolderString(PropertyInfo propertyInfo) : base(propertyInfo, ParseString)
        {
        }

        private static bool ParseString(string text, out string value)
        {
            value = text;
            return true;
        }
    }
}

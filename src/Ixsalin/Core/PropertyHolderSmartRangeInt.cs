/*
 * Persists the inner value of an ISmartRangeInt property, reached through range.Value.Value. It is
 * stored as element text in XML and as an int in the byte stream; a null range produces no output
 * and is never read.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderSmartRangeInt : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderSmartRangeInt(PropertyInfo propertyInfo) : base(propertyInfo)
        {

        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            var range = GetValue<ISmartRangeInt>(host);
            if (range == null)
            {
                return;
            }

            writer.WriteElementString(Name, range.Value.Value.ToString());
        }

        public void ReadFromXML(XElement element, object host)
        {
            var range = GetValue<ISmartRangeInt>(host);
            if (range == null)
            {
                return;
            }

            var elm = element.Element(Name);
            if (elm == null)
            {
                return;
            }

            // A missing element or text that int.TryParse rejects (including decimals or
            // out-of-range numbers) leaves the inner value as it was.
            int value;
            if (!int.TryParse(elm.Value, out value))
            {
                return;
            }

            range.Value.Value = value;

        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            var range = GetValue<ISmartRangeInt>(host);
            if (range == null)
            {
                return;
            }

            BytesHelper.AddInt(range.Value.Value, bytes);
        }
    }
}

/*
 * Persists the inner value of an ISmartRangeDouble property, reached through range.Value.Value. It
 * is stored as element text in XML and as a double in the byte stream; a null range produces no
 * output and is never read.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderSmartRangeDouble : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderSmartRangeDouble(PropertyInfo propertyInfo) : base(propertyInfo)
        {

        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            var range = GetValue<ISmartRangeDouble>(host);
            if (range == null)
            {
                return;
            }

            writer.WriteElementString(Name, range.Value.Value.ToString());
        }

        public void ReadFromXML(XElement element, object host)
        {
            var range = GetValue<ISmartRangeDouble>(host);
            if (range == null)
            {
                return;
            }

            var elm = element.Element(Name);
            if (elm == null)
            {
                return;
            }

            // A missing element or unparsable text returns early, leaving the inner value as it
            // was. On success the value is assigned through the range's handler.
            double value;
            if (!double.TryParse(elm.Value, out value))
            {
                return;
            }

            range.Value.Value = value;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            var range = GetValue<ISmartRangeDouble>(host);
            if (range == null)
            {
                return;
            }

            BytesHelper.AddDouble(range.Value.Value, bytes);
        }
    }
}

/*
 * Persists the Value of an IRangeDetails property rather than the property itself. The value is
 * written as its string form to an element named after the property, and as a double in the byte
 * stream.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

using System;

namespace Ixsalin.Core
{
    public class PropertyHolderIRangeValueControl : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderIRangeValueControl(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            // A null range writes nothing, so the element is simply absent.
            var val = GetValue<IRangeDetails>(host);

            if (val != null)
            {
                writer.WriteElementString(this.Name, val.Value.ToString());
            }
        }

        public void ReadFromXML(XElement element, object host)
        {
            var val = GetValue<IRangeDetails>(host);
            if (val == null)
            {
                return;
            }

            var elm = element.Element(this.Name);
            if (elm == null)
            {
                return;
            }

            // A missing element, or text that Double.TryParse rejects, leaves the current value
            // unchanged. Both parsing and ToString use the current culture.
            double outputVal;
            if (!Double.TryParse(elm.Value, out outputVal))
            {
                return;
            }

            val.Value = outputVal;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            var val = GetValue<IRangeDetails>(host);
            if (val == null)
            {
                return;
            }

            BytesHelper.AddDouble(val.Value, bytes);
        }
    }
}

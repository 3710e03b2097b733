/*
 * Maps an enum property to XML and bytes by delegating to the base class helpers:
 * WriteStruct<System.Enum> for both outputs, and TryReadEnum to read the XML element back onto the
 * host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderEnum : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderEnum(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteStruct<System.Enum>(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadEnum(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteStruct<System.Enum>(bytes, host);
        }
    }
}

/*
 * Maps an int property to XML and bytes by delegating to the base class helpers: WriteStruct<int>
 * for both outputs, and TryReadInt to read the XML element back onto the host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderInt : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderInt(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteStruct<int>(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadInt(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteStruct<int>(bytes, host);
        }
    }
}
